/*
 * Handles the privacy response. After the base class runs, a code of 1 copies the privacy and
 * agreement strings from root.data into StatesGame; with any other code StatesGame keeps its
 * previous values.
 */
using UnityEngine;
using Zuma;
using N_Privacy;

namespace N_Privacy
{
    public class Handle : Nbase<Root>
    {
        public override void DoJsonOnCode(string json)
        {
            base.DoJsonOnCode(json);
            // Any other code leaves root empty (no data), so nothing is read.
            if (this.root.code != 1) return;
            StatesGame.privacy = this.root.data.privacy;
            StatesGame.agreement = this.root.data.agreement;
        }
    }

    public class Data
    {
        public string privacy { get; set; }
        public string agreement { get; set; }
    }

    public class Root : IRoot
    {
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }
    }
}
