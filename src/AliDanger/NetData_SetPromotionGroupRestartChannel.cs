/*
 * Handles the answer to an account risk check: after the base call, a code of 1 with data.status 0
 * logs an error and sets NetMgr's DangerPhone flag, while any other answer changes nothing.
 */
namespace AliDanger
{
    public class Handle :Nbase<Root>
    {
        public override void DoJsonOnCode(string json)
        {
            base.DoJsonOnCode(json);
            if (root.code != 1) return;
            if (root.data.status == 0)
            {
                UnityEngine.Debug.LogError("阿里云风险警告,此账号有问题");
                SingBase<NetMgr>.Instance.DangerPhone = true;
            }
        }
    }
    
    public class Data
    {

        public int status { get; set; }
    }

    public class Root:IRoot
    {
      
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }
    }
}
