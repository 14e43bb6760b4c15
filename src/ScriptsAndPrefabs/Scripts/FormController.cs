using UnityEngine;

/// <summary>
/// Index into ShootForms.formSpawnPoints. It is set at spawn and removed from usedPositions when
/// the form is destroyed.
/// </summary>
public class FormController : MonoBehaviour 
{
	// Such that we can remove the index from the list upon collider actions
	public int positionIndex;
}
