/*
 * Animates a player marker climbing a map of stages. Begin grays out every map tile numbered above
 * the current gate, collects that gate's waypoints and starts a three-second path tween. Complated
 * then finishes the climb and calls back. Begin must run first, since Complated moves to the last
 * waypoint Begin collected.
 */
using Assets.Scripts;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Control_TowerView : ObjectBase
{
    public Image Player;

    public GameObject Points;

    public GameObject Maps;

    public Material DefaultGray;

    List<GameObject> pointlist = new List<GameObject>() { };

    public void Begin(int gateid)
    {
        for (int i = 0; i < Maps.transform.childCount; i++)
        {
            Transform cu = Maps.transform.GetChild(i);
            // Tile names are read as numbers, so tile 5 is grayed for gate 4 and shown in color
            // for gate 5 or higher.
            if (Utility.ToInt(cu.name) > gateid)
            {
                cu.GetComponent<Image>().material = DefaultGray;
            }
            else
            {
                cu.GetComponent<Image>().material = null;
            }
        }

        string pre = "point_" + gateid;
        pointlist.Clear();

        // Waypoints are kept in child order, which sets the order the marker visits them.
        for (int i = 0; i < Points.transform.childCount; i++)
        {
            Transform cu = Points.transform.GetChild(i);
            if (cu.name.StartsWith(pre))
            {
                pointlist.Add(cu.gameObject);
            }
        }
        PlayMove();
    }


    private void PlayMove()
    {
        // A path needs at least a start point and one target.
        if(pointlist.Count==0|| pointlist.Count==1)
        {
            Debug.LogError("没找到要移动的点。。。。。。");
            return;
        }
        Transform target = Player.transform;
        target.position = pointlist[0].transform.position;
        Sequence pathSeq = DOTween.Sequence();
        // The three seconds are shared evenly between legs; four points give three legs of 1
        // second each.
        float time = 3.0f / (pointlist.Count-1);
        foreach (GameObject go in pointlist)
        {
            if (go != pointlist[0])
            {
                pathSeq.Append(target.DOMove(go.transform.position, time));
            }
        }
    }


    public void Complated(Action end)
    {
        if (pointlist.Count == 0)
        {
            end();
            return;
        }

        GameObject go = pointlist[pointlist.Count - 1];
        Transform target = Player.transform;
        // CompleteAll ends every running tween, including the path, before the final 0.5-second
        // move to the last point. end runs once that move is done, or at once when no points were
        // collected.
        DOTween.CompleteAll();
        Sequence pathSeq = DOTween.Sequence();
        pathSeq.Append(target.DOMove(go.transform.position, 0.5f));
        pathSeq.AppendCallback(() =>
       {
           end();
       });
    }
}
