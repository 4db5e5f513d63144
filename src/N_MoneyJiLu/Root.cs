/*
 * Response root whose data is a list of DataItem entries, alongside code and msg.
 */
using System.Collections.Generic;
using UnityEngine;

namespace N_MoneyJiLu
{
    public class Root : IRoot
    {
       


        public int code { get; set; }
        public string msg { get; set; }
        public List<DataItem> data { get; set; }
    }
}
