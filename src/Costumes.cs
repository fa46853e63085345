using System;
using UnityEngine;

/// <summary>The costume prefabs that go with one decoration, for male and female characters.</summary>
[Serializable]
public class Costumes
{
    public int decor_id;
    public GameObject[] male = new GameObject[0];
    public GameObject[] female = new GameObject[0];
}
