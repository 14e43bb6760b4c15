/*
 * Holds a pair of integer grid indices, x and y, on a Unity game object.
 */
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EduUtils.Main;
using EduUtils.Events;
using EduUtils.Events.MouseEvents;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Runtime;

public class SnailGridCoord : MonoBehaviour
{
	public int x, y;
}
