/*
 * Shows one timed slot: Init labels it with its minute count and stamps the time, and the owning
 * view later calls ShowDaole or ShowisGet, each of which sets its flag and activates its object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HbTimePrefab : MonoBehaviour
{
    private int Fen { get; set; }
    public GameObject weidao;
    public GameObject daole;
    public GameObject isGet;
    public Text timer;
    DateTime myTime;
    public bool daoleb;
    public bool isGetb;

    public void Init(int fen)
    {
        Fen = fen;
        timer.text = fen + "分钟";
        myTime = DateTime.Now;
    }

    public void ShowDaole()
    {
        daoleb = true;
        daole.SetActive(true);
    }
    public void ShowisGet()
    {
        isGetb = true;
        isGet.SetActive(true);
    }
}
