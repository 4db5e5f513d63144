/*
 * Shapes data made of a prize_list of id, prize_type and prize entries, a zp_config with
 * refresh_jg, free_num, cj_num, status and next_tenfold, and can_luck_draw_num. No Root class is
 * declared in this file.
 */
using UnityEngine;
using Zuma;
using System.Collections.Generic;


namespace N_GetZPstate
{
	public class Prize_listItem
	{
		public int id{ get; set; }
		public int prize_type{ get; set; }
		public string prize{ get; set; }

	}

	public class Zp_config
	{
		public string refresh_jg{ get; set; }
		public int free_num{ get; set; }
		public int cj_num{ get; set; }
		public int status{ get; set; }
		public int next_tenfold{ get; set; }

	}

	public class Data
	{
		public List<Prize_listItem> prize_list{ get; set; }
		public Zp_config zp_config{ get; set; }
		public int can_luck_draw_num{ get; set; }

	}

}
