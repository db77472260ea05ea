/*
 * Keeps an on-screen alphabet strip in step with a horizontal carousel of letter boxes. Every
 * frame, Update finds the box nearest the carousel's centre, lights the matching letter mesh and
 * slides the marker under it. When a letter is tapped, LetterTap gets the call from
 * Alphabet_Navigation_Letter, works out the shortest wrap-around step count in _swiperList, and
 * asks Bobruisk to scroll by it. Language events rebuild the strip: Clean destroys the
 * per-language prefabs, and Init reloads them, trims the unavailable overlay in the free version,
 * and hides every letter.
 */
using System.Collections.Generic;
using Assets.Scripts.Lornetra;
using UnityEngine;
public class Alphabet_Navigation_Controller : MonoBehaviour
{
	/// <summary>
	/// Replaced in Init by a per-language prefab whose children are named by letter number and
	/// looked up by that name.
	/// </summary>
	public GameObject ActiveParentL;
	public GameObject PassiveL;
	public GameObject UnAvailableL;
	public GameObject BoxesParent;
	public GameObject marker;
    public HScrollProxyWidget Bobruisk;

	private CyreDorUILang _curentLang;
	private GameObject[] _activeLetters;
	/// <summary>
	/// The currently lit letter; its renderer is switched off before another letter is lit.
	/// </summary>
	private GameObject _letter;
	private Alphabets _alp;
	private bool _fullVer;
    /// <summary>
    /// Box names from the promo list; centring one of these leaves the current highlight in place.
    /// </summary>
    private List<string> _crossItems = new List<string>();
    private List<string> _swiperList = new List<string>();


	void Update()
	{
		Transform par = BoxesParent.transform;

		// Picks the child whose local x is closest to zero, which is the centred box; on a tie the
		// earlier index wins.
		int bestX = 0;
		for (int i = 1; i < par.childCount; i++)
		{
			if (Mathf.Abs(par.GetChild(i).localPosition.x)<Mathf.Abs(par.GetChild(bestX).localPosition.x))
			{
				bestX = i;
			}
		}
	    var boxTrans = par.GetChild(bestX);

        // Instantiated boxes carry a "(Clone)" suffix, which is stripped so the name matches the
        // letter and promo names.
        if (boxTrans.childCount > 0 && !_crossItems.Contains(boxTrans.name.Replace("(Clone)", string.Empty)))
	    {
            var boxName = boxTrans.name.Replace("(Clone)", string.Empty);
            var letterNum = Alphabets.instance.getNum(boxName);
            // A result of -1 means the box name is not a letter, so the previous highlight stays.
            if (letterNum == -1) return;

            if (_letter != null && _letter.GetComponent<MeshRenderer>() != null) _letter.GetComponent<MeshRenderer>().enabled = false;
		    _letter = ActiveParentL.FindChild(letterNum.ToString());
		    _letter.GetComponent<MeshRenderer>().enabled = true;
		    // Only x changes, so the marker slides sideways under the letter and keeps its own
		    // height and depth.
		    Vector3 markerPos = marker.transform.position;
		    markerPos.x = _letter.transform.position.x;
		    marker.transform.position = markerPos;
		}
	}

	private void Awake()
	{
        _crossItems = PromoInitialize.GetCorrectPromoList();
        _fullVer = Alphabets.instance.IsFullContent;
		// This call runs Init for the starting language before the listener takes over later
		// changes.
		OnChangeLangUI(AppState.instance.currentLang);
        Messenger.AddListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
	}

	private void OnDestroy()
	{
		if (Messenger.eventTable.ContainsKey("CyreDorUIViewEvent.LangUI"))
			Messenger.RemoveListener<CyreDorUILang>("CyreDorUIViewEvent.LangUI", OnChangeLangUI);
	}

	public void LetterTap(string letterName)
	{
	    // Indexes are shifted by one, so a name missing from _swiperList gives 0.
	    int currLetter = _swiperList.FindIndex(x => x == letterName) + 1;
		Transform par = BoxesParent.transform;

		int bestX = 0;
		for (int i = 1; i < par.childCount; i++)
		{
			if (Mathf.Abs(par.GetChild(i).localPosition.x) < Mathf.Abs(par.GetChild(bestX).localPosition.x))
			{
				bestX = i;
			}
		}

	    int targetLetter = _swiperList.FindIndex(x => x == par.GetChild(bestX).name.Replace("(Clone)", string.Empty)) + 1;

		if (currLetter == targetLetter)	return;

	    int diff = targetLetter - currLetter;
	    Debug.Log("different: " + diff);

        // Wraps the step count so the scroll goes the short way round the looping list. For
        // example, with 10 items, tapped index 8 (currLetter 9) and centred index 1 (targetLetter
        // 2), diff is -7. That is below -5, so diff becomes 3 and speedTime is 0.8 + 0.15 = 0.95.
        if (diff > _swiperList.Count / 2) diff -= _swiperList.Count;
	    if (diff < -(_swiperList.Count/2)) diff += _swiperList.Count;

        float speedTime = 0.8f + 0.05f * Mathf.Abs(diff);

        Bobruisk.MoveItems(diff, speedTime);
	}

	private void OnChangeLangUI(CyreDorUILang newLang)
	{
		if (_curentLang == newLang) return;

		// Clean runs only when a language was already built.
		if (_curentLang != CyreDorUILang.none) Clean();
		_curentLang = newLang;
		Init();
	}

	private void Clean()
	{
		PassiveL.GetComponent<MeshRenderer>().material.mainTexture = null;
		// UnAvailableL exists only in the free version; _fullVer here still holds the value from
		// the previous build.
		if (!_fullVer) Destroy(UnAvailableL);
		Destroy(ActiveParentL);
		_activeLetters = new GameObject[0];
	}

	private void Init()
	{
        // Re-read on every rebuild, so the overlay follows the current IsFullContent value.
        _fullVer = Alphabets.instance.IsFullContent;

		_alp = Alphabets.instance;

	    PromoInitialize.PromoInit(_swiperList);

        //passive
		PassiveL.GetComponent<MeshRenderer>().material.mainTexture = (Texture)Resources.Load("Textures/Passive_" + AppState.instance.currentLangStr);

		//unavailable
		LoadUnavailableContent();

		ActiveParentL = (GameObject)Instantiate(Resources.Load("PREFABS/StartScreen/Navigation/Active_" + AppState.instance.currentLangStr));
		Vector3 localPosition = ActiveParentL.transform.position;
		// The prefab's world position becomes its local position under this object. z -1 puts the
		// letters behind the overlay, which sits at z -3.
		ActiveParentL.transform.parent = transform;
		ActiveParentL.transform.localScale = Vector3.one;
		localPosition.z = -1;
		ActiveParentL.transform.localPosition = localPosition;

		//Sub passive
		if (_fullVer==false)
		{
			var val = Alphabets.instance.MaxFreeLetterNum();
			// Only the free version slices the overlay, at the last free letter, so it covers just
			// the paid letters; with every letter free there are none and it is hidden.
			if (val < _alp.AlphabetLength) SliceMesh(UnAvailableL, ActiveParentL, val);
			else UnAvailableL.SetActive(false);
		}

		//get childs
		_activeLetters = new GameObject[ActiveParentL.transform.childCount];

		for (int i = 0; i < _activeLetters.Length; i++)
		{
			_activeLetters[i] = ActiveParentL.transform.GetChild(i).gameObject;
		}

		//add component
		for (int i = 0; i < _activeLetters.Length; i++)
		{
			// Every letter gets the tap handler, and its renderer starts off so that only Update's
			// chosen letter shows.
			_activeLetters[i].AddComponent<Alphabet_Navigation_Letter>();
			_activeLetters[i].GetComponent<MeshRenderer>().enabled = false;
		}


	}

	/// <summary>
	/// Collapses the part of the overlay to the left of the gap between letter count and letter
	/// count+1. For example, overlay bounds from x 0 to 100, letter count ending at 48 and the next
	/// letter starting at 52 give a midpoint of 50 and uvProcent 0.5. With mesh bounds from -1 to
	/// 1, vStart is 0. Vertices and UVs below those values are clamped, leaving the left half
	/// zero-width. The same fraction is applied to both UVs and vertex x.
	/// </summary>
	void SliceMesh(GameObject passive, GameObject active, int count)
	{
		Bounds passiveBounds = passive.GetComponent<MeshRenderer>().bounds;
		Bounds activeBounds = active.FindChild(count.ToString()).GetComponent<MeshRenderer>().bounds;
		Bounds activeNextBounds = active.FindChild((count + 1).ToString()).GetComponent<MeshRenderer>().bounds;

		float midlPoint = (activeBounds.max.x + activeNextBounds.min.x)/2;

		float uvProcent = (midlPoint - passiveBounds.min.x)/passiveBounds.size.x;

		Mesh mesh = passive.GetComponent<MeshFilter>().mesh;
		var vStart = mesh.bounds.min.x + mesh.bounds.size.x * uvProcent;

		var newUV = mesh.uv;
		var newTris = mesh.triangles;
		var newVert = mesh.vertices;

		for (int i = 0; i < newUV.Length; i++)
		{
			if (newUV[i].x < uvProcent) newUV[i].x = uvProcent;
		}

		for (int i = 0; i < newVert.Length; i++)
		{
			if (newVert[i].x < vStart)
				newVert[i].x = vStart;
		}

		// A new mesh is built from the edited arrays with the triangles unchanged. Its bounds are
		// recalculated because the vertices moved.
		mesh = new Mesh();
		mesh.vertices = newVert;
		mesh.uv = newUV;
		mesh.triangles = newTris;
		mesh.RecalculateBounds();

		passive.GetComponent<MeshFilter>().mesh = mesh;


	}


	void LoadUnavailableContent()
	{
		if (_fullVer) return;

		UnAvailableL = (GameObject)Instantiate(Resources.Load("PREFABS/StartScreen/Navigation/UnAvailable_" + AppState.instance.currentLangStr));


		Vector3 localPosition = UnAvailableL.transform.position;
		Vector3 localScale = UnAvailableL.transform.localScale;
		// Unlike ActiveParentL, the overlay keeps the scale the prefab came with after parenting.
		UnAvailableL.transform.parent = transform;
		UnAvailableL.transform.localScale = localScale; ;
		localPosition.z = -3;
		UnAvailableL.transform.localPosition = localPosition;
	}


}
