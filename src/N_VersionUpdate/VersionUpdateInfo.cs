/*
 * Shapes the version-update response, whose data gives force_update, an int version_code beside a
 * string version_num, update_content and a download_url.
 */
using UnityEngine;
using Zuma;


namespace N_VersionUpdate
{
	public class Data
	{
		public int force_update{ get; set; }
		public string update_content{ get; set; }
		public int version_code{ get; set; }
		public string version_num{ get; set; }
		public string download_url{ get; set; }

	}

	public class Root : IRoot
	{
		public int code{ get; set; }
		public string msg{ get; set; }
		public Data data{ get; set; }

	}

}
