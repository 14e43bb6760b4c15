/*
 * Stores the partner tile whose picture TileMahjong sets to match this tile's picture.
 */
using UnityEngine;

public class TilePair : MonoBehaviour {
    public TileController tilePair;
}
