/*
 * Extends EGameEvent with a single string tag property.
 */
using Assets.Scripts.Model.Entity;
using UnityEngine;

public class EOtherGameEvent : EGameEvent
{

    public string tag { get; set; }
}
