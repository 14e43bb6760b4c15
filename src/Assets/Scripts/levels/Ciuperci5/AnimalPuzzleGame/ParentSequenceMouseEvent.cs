/*
 * Click handler for a child sprite whose events are reported for its parent ObjectSequence, so one
 * handler serves a whole sequence.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;

public class ParentSequenceMouseEvent : GenericMouseEvent<ObjectSequence> {
    protected override void Awake() {
        if (MouseEventProccessor.Instance == null) {
            MouseEventProccessor.createInstance();
        }

        spriteCollider = gameObject.GetComponent<Collider2D>();
        if (spriteCollider == null) {
            Debug.LogWarning("2D Collider not found(" + gameObject.name + ")!");
        }

        // The parent must carry an ObjectSequence, or actualTarget stays null.
        actualTarget = gameObject.transform.parent.gameObject.GetComponent<ObjectSequence>();
    }

}
