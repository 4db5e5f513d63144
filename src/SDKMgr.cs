/*
 * Declares SDKMgr, whose Init method has an empty body and does nothing.
 */
using UnityEngine;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SDKMgr
{
    public void Init()
    {
    }
}
