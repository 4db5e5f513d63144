/*
 * Shapes the sign response: Root wraps code, msg and Data, whose sign_data entries each carry
 * task_id, day, hb_type and has_sign, next to an int today_has_sign.
 */
using UnityEngine;
using Zuma;
using System.Collections.Generic;


namespace N_GetQiandao
{
	public class Sign_dataItem
	{
		public int task_id{ get; set; }
		public int day{ get; set; }
		public int hb_type{ get; set; }
		public int has_sign{ get; set; }

	}

	public class Data
	{
		public List<Sign_dataItem> sign_data{ get; set; }
		public int today_has_sign{ get; set; }

	}

	public class Root : IRoot
	{
		public int code{ get; set; }
		public string msg{ get; set; }
		public Data data{ get; set; }

	}

}
