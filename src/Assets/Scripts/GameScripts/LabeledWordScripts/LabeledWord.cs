/*
 * A component that holds a color sprite sequence, a word sprite sequence and an integer pair
 * index, and has no behavior.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;



public class LabeledWord : MonoBehaviour {
    public ObjectSequence colorSprite;
    public ObjectSequence wordSprite;
    public int pairIndex;
}
