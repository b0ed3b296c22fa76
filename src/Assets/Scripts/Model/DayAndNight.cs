/*
 * Time-of-day values; None is an alias equal to FullDay, 0.
 */
using Assets.Scripts.Model.Entity;
using UnityEngine;
namespace Assets.Scripts.Model
{
    public enum DayAndNight
    {
        FullDay = 0, //全天
        Day = 1, //白天
        Night = 2, // 夜晚
        None = FullDay,
    }
}
