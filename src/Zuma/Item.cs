/*
 * Base for the Zuma items: Times holds the count, and the four virtual hooks do nothing here, so
 * subclasses decide how adding, using and ending a use change Times.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zuma
{
    public class Item: ItemInfo
    {

        public int Id;
        public int Times;

        public int IsCanUsered;

        public bool isUseing = false;

        

      
        public virtual void AddItem(int count)
        {
          
        }

        public virtual void EndUserItem(Ball Card)
        {
            
        }

        public virtual void StartUserItem(Ball Card)
        {
            
        }

       
        public virtual void UserItem()
        {
          
        }
        
    }
}
