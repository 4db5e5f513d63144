namespace N_GetZPstate
{
	/// <summary>
	/// Answer of the prize-wheel state request.
	/// </summary>
	public class Root : IRoot
	{
		public int code { get; set; }
		public string msg { get; set; }
		public Data data { get; set; }
	}
}
