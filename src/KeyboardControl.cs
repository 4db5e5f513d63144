/*
 * While R is held, unloads all tables, then ignores input for two seconds so the call doesn't
 * repeat every frame.
 */
using UnityEngine;

/// <summary>
/// 对于主框架提供的快捷键系统，实现相应功能
/// </summary>
public class KeyboardControl : MonoBehaviour
{
    private float _lastInputTime = 0.0f;
    private void Update()
    {
        if (Time.time < _lastInputTime)
        {
            return;
        }

        // R  卸载全部表格
        if (Input.GetKey(KeyCode.R))
        {
            _lastInputTime = Time.time + 2;

            TableDatabase.UnLoadAll();
        }
    }
}
