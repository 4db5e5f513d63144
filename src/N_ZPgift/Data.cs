/*
 * Holds get_ and now_ int pairs for gold, yb and rqz, plus get_prize_id and prize_type. No Root
 * class is declared in this file.
 */
using UnityEngine;
using Zuma;



namespace N_ZPgift
{
	public class Data
	{
		public int get_gold
		{
			get;
			set;
		}

		public int now_gold
		{
			get;
			set;
		}

		public int get_yb
		{
			get;
			set;
		}

		public int now_yb
		{
			get;
			set;
		}

		public int get_rqz
		{
			get;
			set;
		}

		public int now_rqz
		{
			get;
			set;
		}

		public int get_prize_id
		{
			get;
			set;
		}

		public int prize_type
		{
			get;
			set;
		}
	}
}
