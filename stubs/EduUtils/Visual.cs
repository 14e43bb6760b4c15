// Working replacement of the maker's EduUtils library (EduUtils.Visual): sequences, grids, particle
// effects and the camera helper. Only the members the games call.
using System;
using UnityEngine;

namespace EduUtils.Visual {

	// Exactly the current child of its children is active.
	public class ObjectSequence : MonoBehaviour {
		public GameObject[] children;
		[SerializeField]
		private int currentChildIndex;

		public int CurrentChildIndex { get { return currentChildIndex; } set { setCurrentChildIndex(value); } }
		public GameObject CurrentChild { get { return children[currentChildIndex]; } }

		public void setCurrentChildIndex(int index) {
			currentChildIndex = index;
			for (int i = 0; i < children.Length; i++) children[i].SetActive(i == index);
		}
	}

	// The cells are its children, row by row: grid[row][col].
	public class GridRep : MonoBehaviour {
		public int rows, cols;

		public GameObject[] this[int row] {
			get {
				GameObject[] cells = new GameObject[cols];
				for (int col = 0; col < cols; col++) cells[col] = transform.GetChild(row * cols + col).gameObject;
				return cells;
			}
		}
	}

	public class ParticleSystemEvent : MonoBehaviour {
		public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);
		public event ParticlySystemDoneDelegate ParticleSystemDone;

		protected void Done() {
			if (ParticleSystemDone != null) ParticleSystemDone(this);
		}
	}

	// When its particle system has finished it raises ParticleSystemDone and destroys itself.
	public class ParticleSystemCleaner : ParticleSystemEvent {
		private void Update() {
			if (!GetComponent<ParticleSystem>().isPlaying) {
				Done();
				Destroy(gameObject);
			}
		}
	}

	public class EDUCam : MonoBehaviour {
		public static EDUCam Instance { get; private set; }

		public Camera attachedCamera { get { return GetComponent<Camera>(); } }
		public Vector3 mousePosition { get { return Input.mousePosition; } }

		private void Awake() { Instance = this; }
	}

	[Serializable]
	public class MultiDimensionalGameObjectArray {
		public GameObject[] elements;
	}

	[Serializable]
	public class MultiDimensionalSpriteArray {
		public ObjectSequence[] elements;
	}
}

namespace EduUtils.Visual.Filters { internal class Namespace { } }
namespace EduUtils.Visual.Tutorials { internal class Namespace { } }
