/*
 * Turns an Escape key release into either a home-button press or an exit dialog. This happens only
 * while no UI view mode is active. A visible ButtonHome receives its FSM click event; otherwise an
 * exit view prefab is spawned once in front of the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIViewRecognizer : MonoBehaviour 
{
	private AppState _appState;
	private bool _destroyingView;

    public GameObject exitView;
    private GameObject _obj;
    private OpenUIView _exitView;
    private float _timeClose;

	private GameObject _exitViewObj;

    private bool isEscClicked;
    void Awake(){
        isEscClicked = false;
    }
	// Use this for initialization
	void Start () {
		_appState = GlobalSingletonBehaviour<AppState>.instance;
        _exitView = GetComponent<OpenUIView>();
	}
	
	// Update is called once per frame
	void Update () {

		// recognizing if UIView qas destroyed in global
		if (_destroyingView) {
			// The destroying state ends when the tracked object is gone or after one second has
			// passed.
			if (_obj == null || (Time.time - _timeClose) > 1.0f)
			{
			    _destroyingView = false;
			    _obj = null;
			}
		}

        else if (Input.GetKeyUp(KeyCode.Escape) && !isEscClicked && _appState.uiViewMode == CyreDorUIViewMode.none)
        {
            if (GameObject.Find("ButtonHome") != null && GameObject.Find("ButtonHome").activeSelf)
            {
                GameObject.Find("ButtonHome").GetComponent<PlayMakerFSM>().SendEvent("Interface/HOMECkick");
                // Once set, later Escape releases are ignored for the rest of this component's
                // lifetime.
                isEscClicked = true;
            }
            else
            {
                // Unity's null check also treats a destroyed instance as missing, so the view can
                // be spawned again after it closes.
                if (!_exitViewObj)
                {
                      _exitViewObj = Instantiate(exitView);
                      _exitViewObj.transform.position = Camera.main.transform.position + Vector3.forward*10;
					Vector3 setPos = _exitViewObj.transform.position;
					// The view is first placed 10 units along world forward from the camera, and
					// then its z is forced to -9900.
					setPos.z = -9900;
					_exitViewObj.transform.position = setPos;
                }
            }
        }

	}

	void OnDestroy(){
		_appState = null;
        _exitView = null;
	    _obj = null;
	}
}
