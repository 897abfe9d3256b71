// Stand-in for the NGUI plug-in, not NGUI: only the members that src/ calls.
using System.Linq;
using UnityEngine;

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		go.SetActive(state);
	}
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		var go = (GameObject)Object.Instantiate(prefab);
		// NGUI zeroes the child's local position; this stub keeps its world position instead.
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go;
	}
	public static Camera FindCameraForLayer(int layer) {
		return Application.Live().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && (c.cullingMask & 1 << layer) != 0);
	}
}

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class TweenAlpha : MonoBehaviour {
}

public class HUDRoot : MonoBehaviour {
	public static GameObject go;
	void Awake() {
		go = gameObject;
	}
}
