/*
 * Serializable wrapper that lets the Inspector edit a sprite list as one element.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class FireWorkSpritePack
{
    [SerializeField]
    public List<Sprite> sprites;
}
