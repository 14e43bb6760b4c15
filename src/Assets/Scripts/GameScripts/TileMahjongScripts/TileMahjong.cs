/*
 * Runs one mahjong-style matching level on two stacked grid layers of tiles. Start parents each
 * tile into its grid cell and shows its type. For each tile with a partner, it draws a random
 * picture and gives the partner the matching one. Clicks go through TileClicked, which keeps one
 * selected tile and checks type and picture on the second pick. A mismatch costs a life on
 * mainScript; a match hides both tiles and uncovers any layer-0 tiles beneath them. When the tile
 * count reaches zero, TileMahjongLevelDone is raised, and sounds, lives and points all live on
 * mainScript.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using UnityEngine.Events;

public class TileMahjong : MonoBehaviour {


    /// <summary>
    /// Raised when the tile count reaches zero; the level manager subscribes to it.
    /// </summary>
    public event UnityAction TileMahjongLevelDone;

    public TileMahjongLevelManager mainScript;
    public ParticleSystemCleaner goodEffectPrefab;

    /// <summary>
    /// Cells are indexed gridLayer[x][y]. Tiles are parented under their cell, so the layer-0 tile
    /// beneath a layer-1 tile can be found through the cell.
    /// </summary>
    public GridRep gridLayer0;
    public GridRep gridLayer1;

    /// <summary>
    /// tiles0, tileLayer0Sequences and tileLayer0Controllers are parallel arrays: index i in each
    /// refers to the same tile, and the layer-1 arrays work the same way.
    /// </summary>
    public GameObject[] tiles0;

    public ObjectSequence[] tileLayer0Sequences;

    public TileController[] tileLayer0Controllers;

    public GameObject[] tiles1;
    public ObjectSequence[] tileLayer1Sequences;

    public TileController[] tileLayer1Controllers;

    public bool canClick;

    /// <summary>
    /// The first tile of a pending pair, or null when nothing is selected; clickedHighlight is its
    /// highlight child.
    /// </summary>
    GameObject clickedTile;
    GameObject clickedHighlight;

    /// <summary>
    /// Tiles still on the board; set in putQ and lowered by two for each match.
    /// </summary>
    int numberOfTiles;

    Randomizer rndTileSymbol;
    Randomizer rndTileWord;

    public int pointsToGive = 5;

    void Start() {

        // Picture counts come from the first tile. Child 0 holds the symbol pictures and child 1
        // holds the word pictures stored in pairs, hence the halving.
        rndTileSymbol = new Randomizer(1, tiles0[0].transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().children.Length, false);
        rndTileWord = new Randomizer(1, tiles0[0].transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().children.Length / 2, false);

        ObjectSequence child;
        TilePair pair;
        int randomIndex;
        for (int i = 0; i < tileLayer0Controllers.Length; i++) {
            // The controller's symbol selects the tile type: 0 is a symbol tile and any other
            // value is a word tile.
            tileLayer0Sequences[i].setCurrentChildIndex(tileLayer0Controllers[i].symbol);

            tiles0[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += Tile0Clicked;

            // Layer-0 tiles marked not clickable get no collider until a matching removes the tile
            // above them.
            if (!tileLayer0Controllers[i].clickable) {
                tiles0[i].GetComponent<BoxCollider2D>().enabled = false;
            }

            tiles0[i].transform.parent = gridLayer0[tileLayer0Controllers[i].x][tileLayer0Controllers[i].y].transform;



            pair = tiles0[i].GetComponent<TilePair>();

            // Only tiles with a partner set draw a picture; the others keep the prefab's picture.
            if (pair.tilePair != null) {


                if (tileLayer0Controllers[i].symbol == 0) {

                    // The randomizer is reset once it has no numbers left, so drawing can go on
                    // for any number of pairs.
                    if (!rndTileSymbol.randomRule.hasNumbersLeft()) {
                        rndTileSymbol.randomRule.Reset();
                    }
                    randomIndex = rndTileSymbol.getRandom(false) - 1;

                } else {
                    if (!rndTileWord.randomRule.hasNumbersLeft()) {
                        rndTileWord.randomRule.Reset();
                    }
                    // Word pictures occupy pairs of children, so the drawn number becomes the even
                    // index of a pair; for example, 3 gives (3-1)*2 = 4.
                    randomIndex = (rndTileWord.getRandom(false) - 1) * 2;
                }
                child = tileLayer0Sequences[i].CurrentChild.GetComponent<ObjectSequence>();


                child.setCurrentChildIndex(randomIndex);


                // A symbol partner gets the same index and a word partner gets the odd index next
                // to it, which is exactly what TileClicked accepts as a match.
                if (pair.tilePair.symbol == 0) {



                    pair.tilePair.gameObject.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(randomIndex);



                } else {

                    pair.tilePair.gameObject.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(randomIndex + 1);
                }
            }


        }




        // Layer 1 is set up the same way, except that its colliders are left as they are.
        for (int i = 0; i < tileLayer1Controllers.Length; i++) {
            tileLayer1Sequences[i].setCurrentChildIndex(tileLayer1Controllers[i].symbol);

            tiles1[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += Tile1Clicked;


            tiles1[i].transform.parent = gridLayer1[tileLayer1Controllers[i].x][tileLayer1Controllers[i].y].transform;
            pair = tiles1[i].GetComponent<TilePair>();

            if (pair.tilePair != null) {



                if (tileLayer1Controllers[i].symbol == 0) {

                    if (!rndTileSymbol.randomRule.hasNumbersLeft()) {
                        rndTileSymbol.randomRule.Reset();
                    }
                    randomIndex = rndTileSymbol.getRandom(false) - 1;

                } else {
                    if (!rndTileWord.randomRule.hasNumbersLeft()) {
                        rndTileWord.randomRule.Reset();
                    }
                    randomIndex = (rndTileWord.getRandom(false) - 1) * 2;
                }
                child = tileLayer1Sequences[i].CurrentChild.GetComponent<ObjectSequence>();


                child.setCurrentChildIndex(randomIndex);


                if (pair.tilePair.symbol == 0) {



                    pair.tilePair.gameObject.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(randomIndex);



                } else {

                    pair.tilePair.gameObject.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(randomIndex + 1);
                }
            }
        }

        putQ();



    }


    /// <summary>
    /// Both handlers ignore input while canClick is false and pass only presses on to TileClicked,
    /// along with their layer.
    /// </summary>
    void Tile0Clicked(GameObject target, MouseEventType type) {

        if (!canClick) {
            return;
        }

        if (type == MouseEventType.DOWN) {

            TileClicked(0, target);
        }
    }

    void Tile1Clicked(GameObject target, MouseEventType type) {
        if (!canClick) {
            return;
        }

        if (type == MouseEventType.DOWN) {
            TileClicked(1, target);
        }
    }

    void TileClicked(int layerIndex, GameObject target) {
        // Looks the tile up in its own layer's arrays to read its controller, so the target must
        // belong to that layer.
        int tileIndex = System.Array.IndexOf(layerIndex == 0 ? tiles0 : tiles1, target);
        TileController[] controllers = layerIndex == 0 ? tileLayer0Controllers : tileLayer1Controllers;

        if (!controllers[tileIndex].clickable) {
            return;
        }

        // On the first pick, the tile is selected and its highlight (child 2) is shown, and the
        // handler waits for a second pick.
        if (clickedTile == null) {
            mainScript.sManager.Play(mainScript.clickFXClip);
            clickedTile = target;
            clickedHighlight = clickedTile.transform.GetChild(2).gameObject;
            clickedHighlight.SetActive(true);


            return;
        }

        //if we tapped the same tile
        if (clickedTile == target) {
            // Tapping the selected tile again deselects it without any penalty.
            clickedHighlight.SetActive(false);
            clickedTile = null;

            return;
        }

        TileController clickedController = clickedTile.GetComponent<TileController>();
        TileController newController = target.GetComponent<TileController>();

        // If the tile types differ, the selection is cleared and a life is lost; the game ends
        // when lives reach zero.
        if (clickedController.symbol != controllers[tileIndex].symbol) {
            mainScript.sManager.Play(mainScript.badFXClip);
            Debug.Log("The tile types are different");
            clickedHighlight.SetActive(false);
            clickedTile = null;
            if (mainScript.lifeHUD.decreaseLifes() == 0) {
                Debug.Log("END GAME BAD");


                mainScript.die();
            }
            return;
        }
        ObjectSequence previousSequence = clickedTile.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>();
        ObjectSequence currentSequence = target.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>();

        bool wrongCombination = false;
        // Symbol tiles match on equal picture indices. Word tiles match on the two halves of a
        // pair, so 4 pairs with 5 and 5 with 4.
        if (clickedController.symbol == 0) {
            if (previousSequence.CurrentChildIndex != currentSequence.CurrentChildIndex) {
                wrongCombination = true;
            }
        } else {
            if (previousSequence.CurrentChildIndex % 2 == 0) {
                if (currentSequence.CurrentChildIndex != previousSequence.CurrentChildIndex + 1) {
                    wrongCombination = true;
                }
            } else {
                if (currentSequence.CurrentChildIndex != previousSequence.CurrentChildIndex - 1) {
                    wrongCombination = true;
                }
            }
        }

        if (wrongCombination) {
            Debug.Log("The tile pictures are different");
            mainScript.sManager.Play(mainScript.badFXClip);
            clickedHighlight.SetActive(false);
            clickedTile = null;

            if (mainScript.lifeHUD.decreaseLifes() == 0) {
                Debug.Log("END GAME BAD");


                mainScript.die();
            }

            return;
        }

        Debug.Log("GOOD MATCH");
        mainScript.sManager.Play(mainScript.goodFXClip);

        target.SetActive(false);



        // Removing a layer-1 tile uncovers the layer-0 tile in the same cell: the first child of
        // that cell becomes clickable and gets its collider back.
        if (newController.layer == 1) //if we're taking it from layer 1
        {



            if (gridLayer0[newController.x][newController.y].transform.childCount > 0) {
                GameObject child = gridLayer0[newController.x][newController.y].transform.GetChild(0).gameObject;

                child.GetComponent<TileController>().clickable = true;
                child.GetComponent<BoxCollider2D>().enabled = true;
            }

        }



        clickedTile.SetActive(false);



        if (clickedController.layer == 1) //if we're taking it from layer 1
        {



            if (gridLayer0[clickedController.x][clickedController.y].transform.childCount > 0) {
                GameObject child = gridLayer0[clickedController.x][clickedController.y].transform.GetChild(0).gameObject;

                child.GetComponent<TileController>().clickable = true;
                child.GetComponent<BoxCollider2D>().enabled = true;
            }

        }

        // The effects are spawned at the two tiles' positions, which stay readable after the tiles
        // are hidden.
        Instantiate(goodEffectPrefab, clickedTile.transform.position, Quaternion.identity);
        Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

        clickedTile = null;

        mainScript.points += pointsToGive;
        Debug.Log("points: " + mainScript.points);
        // The award is passed as a fraction of 100, so 5 points become 0.05. The level manager's
        // replay uses the same scale to take them back.
        mainScript.starAndPoints.IncreasePoints(mainScript.points, pointsToGive / 100f);

        // Each match removes two tiles; at zero, input stops and the level reports done.
        numberOfTiles -= 2;

        if (numberOfTiles <= 0) {
            canClick = false;
            Debug.Log("CHANGE LEVEL");
            LevelDone();

            return;
        }

    }








    void putQ() {

        // Counts the tiles across both layers and enables input.
        numberOfTiles = tiles0.Length + tiles1.Length;
        canClick = true;
    }




    void LevelDone() {
        // Checks for subscribers before raising the event.
        if (TileMahjongLevelDone != null) {
            TileMahjongLevelDone();
        }
    }
}
