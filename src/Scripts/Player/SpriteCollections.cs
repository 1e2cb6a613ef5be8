/*
 * Holds four inspector-assigned sprite lists for tools, big tools, tool modes and buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteCollections : MonoBehaviour
{
    public List<Sprite> toolSprites;
    public List<Sprite> toolSpritesBig;
    public List<Sprite> toolModeSprites;
    public List<Sprite> buttonSprites;
}
