/*
 * Templates cloned by UIflyHB_YBViem: the hbs group and the ybs group.
 */
using UnityEngine;

public class UIflyHB_YBViemBind : MonoBehaviour
{
    public GameObject hbs;

    public GameObject ybs;
}
