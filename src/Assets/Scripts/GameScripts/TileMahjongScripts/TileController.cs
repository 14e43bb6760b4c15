using UnityEngine;

/// <summary>
/// Tile data read by TileMahjong: grid cell, layer, kind and whether it can be picked.
/// </summary>
public class TileController : MonoBehaviour {
    public int x, y; //position on the grid

    public int symbol;


    public int layer; //the layer on the grid where the tile is

    public bool clickable = true;

}
