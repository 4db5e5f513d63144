/*
 * Shapes the task-list response: Root wraps code, msg and Data, whose task_list entries each carry
 * task_id, task_type, hb_name, gk_video, tj_num and status.
 */
using UnityEngine;
using Zuma;
using System.Collections.Generic;


namespace N_QuestGet
{
	public class Task_listItem
	{
		public int task_id{ get; set; }
		public int task_type{ get; set; }
		public string hb_name{ get; set; }
		public int gk_video{ get; set; }
		public int tj_num{ get; set; }
		public int status{ get; set; }

	}

	public class Data
	{
		public List<Task_listItem> task_list{ get; set; }

	}

	public class Root : IRoot
	{
		public int code{ get; set; }
		public string msg{ get; set; }
		public Data data{ get; set; }

	}

}
