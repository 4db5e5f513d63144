/// <summary>
/// Conditionable subclass that declares no fields or members of its own.
/// </summary>
public class GameModleConfig : Conditionable
{

   






}
