/*
 * Response shape for converting the piggy bank: a code and message plus, for gold, yb and rqz, the
 * amount received and the new total.
 */
using UnityEngine;

namespace N_CqgGetGold
{
    public class Data
    {
        public int get_gold { get; set; }
        public int now_gold { get; set; }
        public int get_yb { get; set; }
        public int now_yb { get; set; }
        public int get_rqz { get; set; }
        public int now_rqz { get; set; }
    }

    public class Root : IRoot
    {
       
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }
    }
}
