/*
 * Response shape for the piggy bank query: a code and message plus a status, a gold amount and a
 * money amount.
 */
using UnityEngine;

namespace N_CqgData
{
    public class Data
    {
        public int status { get; set; }
        public int cqg_gold { get; set; }
        public float cqg_money { get; set; }
    }

    public class Root : IRoot
    {
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }
    }
}
