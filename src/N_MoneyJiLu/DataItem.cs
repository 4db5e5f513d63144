/*
 * One record holding id, status and type ints, money as a string, add_time and finish_time ints,
 * and a data_time string.
 */
using UnityEngine;
using Zuma;


namespace N_MoneyJiLu
{
	public class DataItem
	{
		public int id{ get; set; }
		public string money{ get; set; }
		public int status{ get; set; }
		public int type{ get; set; }
		public int add_time{ get; set; }
		public int finish_time{ get; set; }
		public string data_time{ get; set; }

	}

}
