/*
 * Controls one mole: it counts down liveTime each frame, then plays its disappear animation and
 * removes itself from mainScript.moles. EatCarrot either finishes it or sets moleNr back to child
 * 0, so it takes another carrot.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

public class MoleController : MonoBehaviour {
    public ObjectSequence moleNr;
    public float liveTime = 2;

    private bool isDead = false;
    private WhackAMoleWithCarrot mainScript;
    private Animator thisAnimator;

    void Awake() {
        // Relies on a scene object named SCRIPT that carries WhackAMoleWithCarrot.
        mainScript = GameObject.Find("SCRIPT").GetComponent<WhackAMoleWithCarrot>();
    }
    // Use this for initialization
    void Start () {
        thisAnimator = gameObject.GetComponent<ObjectSequence>().CurrentChild.GetComponent<Animator>();
        if(moleNr.CurrentChildIndex == 1) {
            // A mole showing child 1 stays 8 seconds instead of liveTime.
            liveTime = 8f;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The countdown stops once the mole is finished or the game has ended.
        if (isDead || mainScript.gameEnd)
            return;
        liveTime = liveTime - Time.deltaTime;
        if (liveTime <= 0) {
            isDead = true;
            thisAnimator.Play("disappear", 0);
            Invoke("DestroyMole", 0.8f);
        }
	}

    public void EatCarrot() {
        thisAnimator.Play("eat", 0);
        if (moleNr.CurrentChildIndex == 0) {
            isDead = true;
            moleNr.gameObject.SetActive(false);
            // Eat plays for 0.8 s, then disappear for 0.8 s, before the mole is destroyed.
            Invoke("DisappearMole", 0.8f);
            Invoke("DestroyMole", 1.6f);
        } else {
            moleNr.setCurrentChildIndex(0);
        }
    }

    private void DisappearMole() {
        thisAnimator.Play("disappear", 0);
    }

    private void DestroyMole() {
        mainScript.moles.Remove(gameObject);
        Destroy(gameObject);
    }

    public void DoSadFace() {
        thisAnimator.Play("sad", 0);
    }
}
