/*
 * Specializes GenericMouseEvent for LabeledWord components and adds no members of its own.
 */
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LabelMouseEvent : GenericMouseEvent<LabeledWord> {

}
