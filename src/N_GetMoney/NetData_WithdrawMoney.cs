/*
 * Withdraw handler relying wholly on the base parse; its response holds only code and msg.
 */
using UnityEngine;

namespace N_GetMoney
{
    public class Handle : Nbase<Root>
    {
      
    }

    public class Root : IRoot
    {
       

       
        public int code { get; set; }
        public string msg { get; set; }
    }


}
