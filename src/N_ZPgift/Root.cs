namespace N_ZPgift
{
	/// <summary>
	/// Answer of a prize-wheel draw.
	/// </summary>
	public class Root : IRoot
	{
		public int code { get; set; }
		public string msg { get; set; }
		public Data data { get; set; }
	}
}
