/*
 * Shapes a withdrawal-list response. Data carries a rule string, the now_gold and now_yb counts
 * with their gold_money and yb_money values as doubles, and two lists of withdrawal entries.
 */
using UnityEngine;
using Zuma;
using System.Collections.Generic;


namespace N_ShowMoney
{
	/// <summary>
	/// Withdrawal_list1Item and Withdrawal_list2Item declare the same fields, including amount as a
	/// double and a nested Tj, so entries from either list hold the same data.
	/// </summary>
	public class Withdrawal_list1Item
	{
		public int config_id{ get; set; }
		public int show_times{ get; set; }
		public string tx_mark{ get; set; }
		public double amount{ get; set; }
		public int need_gold{ get; set; }
		public int can_tx{ get; set; }
		public int sy_times{ get; set; }
		public Tj tj{ get; set; }

	}

	/// <summary>
	/// Both item classes use this type, which pairs a type and text with now and need ints.
	/// </summary>
	public class Tj
	{
		public int type{ get; set; }
		public string text{ get; set; }
		public int now{ get; set; }
		public int need{ get; set; }

	}

	public class Withdrawal_list2Item
	{
		public int config_id{ get; set; }
		public int show_times{ get; set; }
		public string tx_mark{ get; set; }
		public double amount{ get; set; }
		public int need_gold{ get; set; }
		public int can_tx{ get; set; }
		public int sy_times{ get; set; }
		public Tj tj{ get; set; }

	}

	public class Data
	{
		public string rule{ get; set; }
		public int now_gold{ get; set; }
		public double gold_money{ get; set; }
		public int now_yb{ get; set; }
		public double yb_money{ get; set; }
		public List<Withdrawal_list1Item> withdrawal_list1{ get; set; }
		public List<Withdrawal_list2Item> withdrawal_list2{ get; set; }

	}

	public class Root : IRoot
	{
		public int code{ get; set; }
		public string msg{ get; set; }
		public Data data{ get; set; }

	}

}
