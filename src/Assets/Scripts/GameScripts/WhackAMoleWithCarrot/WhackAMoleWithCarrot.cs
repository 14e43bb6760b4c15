/*
 * Runs a timed mole-feeding game. A queue of two-colored carrots shows which color to feed next,
 * and every second a mole of random color spawns at a spot away from the others. Clicking a mole
 * of the front carrot's color feeds it, plays an effect and moves the queue forward; clicking a
 * mole of the wrong color only makes it sad. When gameTime runs out, spawning stops, the fed count
 * is shown as two digits, and the game ends two seconds later.
 */
using EduUtils.GameUtil;
using UnityEngine;
using System.Collections.Generic;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Interface;
using EduUtils.Actions;
using DG.Tweening;



public class WhackAMoleWithCarrot : MainGameScript {


    public AudioClip bg;
    public AudioClip goodFX;
    public AudioClip badFX;

    public ParticleSystemCleaner redEffectPrefab;
    public ParticleSystemCleaner yellowEffectPrefab;

    public GameObject molePrefab;

    public ObjectSequence[] carrots;

    public bool canClick;

    public float gameTime = 60;



    public GameObject scoreFrame;
    public ObjectSequence[] frameNumbers;


    Randomizer rndMole;
    Randomizer rndMoleNumber;

    /// <summary>
    /// Every spawned mole, used to keep new moles apart; the shown code only ever adds to it.
    /// </summary>
    [HideInInspector]
    public List<GameObject> moles;

    [HideInInspector]
    public bool gameEnd;

    int molesFed;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip bgClip;


    void Start() {

        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");



        sManager.Play(bgClip).loop = true;


        // Each carrot gets color 0 or 1, since Random.Range with int arguments excludes 2.
        for (int i = 0; i < carrots.Length; i++) {
            carrots[i].setCurrentChildIndex(Random.Range(0, 2));
        }
        // The front carrot is the one to match and is shown at full scale.
        carrots[0].transform.localScale = Vector3.one;

       

        putQ();
    }

    private void putQ() {

        // Spawns a mole every second, starting after one second, until CancelInvoke in Update
        // stops it.
        InvokeRepeating("SpawnMole", 1f, 1f);
        canClick = true;
    }


    void SpawnMole() {
        GameObject mole = Instantiate(molePrefab, GetNewMolePos(), Quaternion.identity);

        ObjectSequence moleNumber = mole.transform.GetChild(2).gameObject.GetComponent<ObjectSequence>();
        // About a third of the moles get number frame 1; MoleClicked keeps those moles clickable
        // after they are fed.
        if (Random.value <= 0.33f) {
            moleNumber.setCurrentChildIndex(1);

        }

        mole.GetComponent<ObjectSequence>().setCurrentChildIndex(Random.Range(0, 2));

        mole.GetOrAddComponent<MouseEventSystem>().MouseEvent += MoleClicked;
        moles.Add(mole);

    }




    void MoleClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN) {
            if (canClick) {
                // Feeds a mole only if its color matches the front carrot.
                if (target.GetComponent<ObjectSequence>().CurrentChildIndex == carrots[0].CurrentChildIndex) {

                    // Moles with number frame 0 stop receiving clicks after being fed once.
                    if (target.transform.GetChild(2).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex == 0) {
                        target.GetComponent<MouseEventSystem>().MouseEvent -= MoleClicked;
                    }


                    molesFed++;
                    target.GetComponent<MoleController>().EatCarrot();
                    Debug.Log("GOOD CLICK");
                    sManager.Play(goodFXClip);

                    //do the effect
                    ParticleSystemCleaner effect;
                    if (carrots[0].CurrentChildIndex == 0) {
                        effect = redEffectPrefab;
                    } else {
                        effect = yellowEffectPrefab;
                    }
                    Instantiate(effect, target.transform.position, Quaternion.identity);


                    //change the carrots order
                    for (int i = 0; i < carrots.Length - 1; i++) {
                        carrots[i].setCurrentChildIndex(carrots[i + 1].CurrentChildIndex);
                    }
                    carrots[carrots.Length - 1].GetComponent<ObjectSequence>().setCurrentChildIndex(Random.Range(0, 2));

                    
                } else {
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);
                  
                    // A wrong color costs nothing beyond the sound and the sad face.
                    target.GetComponent<MoleController>().DoSadFace();
                }
            }
        }
    }





    Vector3 GetNewMolePos() {
        Vector3 pos = Vector3.zero;
        bool conflict = false;
        do {
            // Keeps drawing points in a fixed area until one is at least sqrt(6), about 2.45
            // units, from every listed mole.
            pos = new Vector3(Random.Range(-8.18f, 8.18f), Random.Range(-3.9f, 2.18f), 0);
            conflict = false;
            foreach (GameObject mole in moles) {
                Vector3 diff = mole.transform.position - pos;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < 6) {
                    conflict = true;
                    break;
                }
            }
        } while (conflict);

        return pos;
    }




    private void Update() {

        if (gameEnd) {
            return;
        }



        gameTime -= Time.deltaTime;

        if (gameTime <= 0) {
            gameEnd = true;
            CancelInvoke();
            canClick = false;
            Debug.Log("END GAME GOOD");
            Debug.Log("Moles fed: " + molesFed);

            scoreFrame.SetActive(true);

            // Shows molesFed as units and tens; for example, 23 gives 3 and 2, and below 10 the
            // tens digit is hidden.
            frameNumbers[0].setCurrentChildIndex(molesFed % 10);
            if (molesFed < 10) {
                frameNumbers[1].gameObject.SetActive(false);
            } else {
                frameNumbers[1].setCurrentChildIndex(molesFed / 10);
            }

            // EndGame runs by name two seconds later, so the score frame stays visible until then.
            Invoke("EndGame", 2f);
           
            return;
        }
    }

    void EndGame() {
        die(1);
    }
}
