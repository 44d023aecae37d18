/*
 * Describes a shape as parallel lists indexed by hotspot: a proxy, relative screen position,
 * delay, spree level and cumulative and random flags. AddHotspot appends one entry to each list,
 * which keeps the indexes aligned. The getters read one index and return a fixed default (-1, a
 * zero vector, true or false) when it is past the end. GetHotspot turns a stored proxy into a real
 * Hotspot on demand.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Combat/Hotspot/Built Shape")]
public class BuiltShape : MonoBehaviour 
{
	// each hotspot that makes up the shape
	public List<Hotspot> _hotspots;
	public List<HotspotProxy> _hotspotProxies;
	public List<Vector2> _hotspotRelativePositions;
	public List<float> _hotspotDelays;

	//specific data when we know what level is active for this shape
	public List<int> _spreeLevels;
	public List<bool> _isCumulative;
	public List<bool> _isRandom;

	public List<int> _spreeRandoms;
	public List<int> _spreeBadRandoms;

	// initialization
	void Awake()
	{
		_hotspots = new List<Hotspot>();
		_hotspotProxies = new List<HotspotProxy>();
		_hotspotRelativePositions = new List<Vector2>();
		_hotspotDelays = new List<float>();

		_spreeLevels = new List<int>();
		_isCumulative = new List<bool>();
		_isRandom = new List<bool>();
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Copies the delay off the proxy's ShapeEditorController and then destroys that component, so
	/// afterwards the delay lives only in _hotspotDelays.
	/// </summary>
	public void AddHotspot(Vector2 relativeScreenPosition, int spreeLevel, bool isCumulative, bool isRandom, HotspotProxy proxyHotspot)
	{
		ShapeEditorController temp = proxyHotspot.GetComponent<ShapeEditorController>();
		_hotspotDelays.Add(temp._delay);
		DestroyImmediate(temp);

		proxyHotspot.gameObject.transform.parent = this.transform;
		_hotspotProxies.Add(proxyHotspot);
		_hotspotRelativePositions.Add(relativeScreenPosition);
		_spreeLevels.Add(spreeLevel);
		_isCumulative.Add(isCumulative);
		_isRandom.Add(isRandom);
	}

	/// <summary>
	/// Levels count from 1: level 1 reads element 0, and a level past the end of the list gives -1.
	/// </summary>
	public int GetRandomCountForLevel(int level)
	{
		if(level-1 < _spreeRandoms.Count)
			return _spreeRandoms[level-1];
		else
			return -1;
	}

	public int GetBadRandomCountForLevel(int level)
	{
		if(level-1 < _spreeBadRandoms.Count)
			return _spreeBadRandoms[level-1];
		else
			return -1;
	}

	public float GetHotspotDelay(int index)
	{
		if(index < _hotspotDelays.Count)
			return _hotspotDelays[index];

		return -1;
	}

	public Vector2 GetHotspotRelativePosition(int index)
	{
		if(index < _hotspotRelativePositions.Count)
			return _hotspotRelativePositions[index];

		return new Vector2(0.0f, 0.0f);
	}

	public int GetHotspotSpreeLevel(int index)
	{
		if(index < _spreeLevels.Count)
			return _spreeLevels[index];

		return -1;
	}

	public bool IsHotspotCumulative(int index)
	{
		if(index < _isCumulative.Count)
			return _isCumulative[index];

		return true;
	}

	/// <summary>
	/// A hotspot counts as bad when its proxy's level is HotspotLevel.Bad; past the end it is not
	/// bad.
	/// </summary>
	public bool IsHotspotBad(int index)
	{
		if(index < _hotspotProxies.Count)
			return _hotspotProxies[index]._level == HotspotLevel.Bad;

		return false;
	}

	public bool IsHotspotRandom(int index)
	{
		if(index < _isRandom.Count)
			return _isRandom[index];

		return true;
	}

	/// <summary>
	/// Each call builds a new Hotspot from the proxy for the given hit type and places it at the
	/// stored relative position.
	/// </summary>
	public Hotspot GetHotspot(int index, HitType hitType)
	{
		if(index < GetNumberHotspots())
		{
			Hotspot h = _hotspotProxies[index].CreateActualHotspot(hitType);
			h.SetRelativeScreenPosition(_hotspotRelativePositions[index]);
			return h;
		}

		return null;
	}

	/// <summary>
	/// AddHotspot grows only the proxy list, so for shapes built through it this equals the number
	/// of proxies.
	/// </summary>
	public int GetNumberHotspots()
	{
		return Mathf.Max(_hotspots.Count, _hotspotProxies.Count);
	}
}
