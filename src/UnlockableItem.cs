/*
 * Unlock state kept next to an item's MountableData: usable, visible, upgraded and use count. Each
 * setter writes these four to PlayerPrefs as one comma line keyed by the clone-free name, and
 * updateValues reads the same format back. CompareTo puts usable items first, then visible ones,
 * then orders by name letter and tier number. getData builds display text from MountableData and
 * prices, and isEquipped asks the player's equipment rather than a stored flag.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MountableData))]
[AddComponentMenu("Items/Unlockable")]
public class UnlockableItem : MonoBehaviour, IComparable<UnlockableItem>
{
	private bool			_isUsable = false;
	private bool			_isVisible = false;
	public bool isBaseLevel = true;
	
	private int				_uses = 0;
    public int              _goldPrice;
    public int              _crystalPrice;
    public string           _upgradesToName;
    public bool             _artifact;
    public bool             _hasSleeves;
	
	private string			_name = null;
	private string			_upgradeName = null;
	
	private bool			_isEquipped = false;
	private bool			_isUpgraded = false;

	public string name
	{
	    get
	    {
	        // Strips each trailing "(Clone)" suffix as a whole; other trailing characters are kept.
	        string baseName = gameObject.name;
	        while( baseName.EndsWith( "(Clone)" ) )
	        {
	            baseName = baseName.Substring( 0, baseName.Length - "(Clone)".Length );
	        }
	        return baseName;
	    }
	}
    public bool isEquipped
    {
        get
        {
            MountLocation location = GetComponent<MountableData>()._location;
            // Names are compared so a cloned instance matches the player's equipped copy.
            string equippedName = GameManager.GetCurrentPlayer().GetEquippedItem( location ).gameObject.GetComponent<UnlockableItem>().name;

            if( equippedName.Equals(name) )
            {
                return true;
            }

            return false;
        }
        set
        {
            // saveData writes only the four fields in toString, so this flag is not part of the
            // saved line.
            _isEquipped = value;
            saveData();
        }
    }
    
	public bool isUpgraded
	{
		get
		{
			return _isUpgraded;
		}
		set
		{
			_isUpgraded = value;
			saveData();
		}
	}

	public bool isVisible
	{
		get
		{
			return _isVisible;
		}
		set
		{
			_isVisible = value;
			saveData();
		}
	}

	public bool isUsable
	{
		get
		{
			return _isUsable;
		}
		set
		{
			_isUsable = value;
			saveData();
		}
	}

	public int NumUses
	{
		get
		{
			return _uses;
		}
		set
		{
			_uses = value;
			saveData();
		}
	}

	public string toString()
	{
		// Example line: "True,False,False,3", which updateValues can parse back.
		string saveLine = _isUsable.ToString() + "," +
						_isVisible.ToString() + "," +
						_isUpgraded.ToString() + "," +
						_uses.ToString();

		return saveLine;
	}
	
	public int CompareTo(UnlockableItem other)
	{
		if(isUsable && !other.isUsable)
		{
			return -1;
		}
		if(!isUsable && other.isUsable)
		{
			return 1;
		}
		
		if(isVisible && !other.isVisible)
		{
			return -1;
		}
		if(!isVisible && other.isVisible)
		{
			return 1;
		}
		
		string thisName = this.name;
		string otherName = other.name;
		
		// Example: "W12_axe" becomes "W12", giving class 'W' and tier 12. Split always returns at
		// least one element, so the checks below always pass.
		string[] seperatedThis = thisName.Split('_');
		string[] seperatedOther = otherName.Split('_');
		
		if(seperatedThis.Length > 0)
		{
			thisName = seperatedThis[0];
		}
		if(seperatedOther.Length > 0)
		{
			otherName = seperatedOther[0];
		}
			
		char thisClass = thisName[0];	//gets the first character of the string
		char otherClass = otherName[0];
		
		// Characters compare by UTF-16 code, so upper-case letters sort before lower-case ones.
		if(thisClass > otherClass)
		{
			return 1;
		}
		if(thisClass < otherClass)
		{
			return -1;
		}
		
		// Everything after the first letter must be an integer, or Int32.Parse throws.
		int thisTier = Int32.Parse(thisName.Substring(1));
		int otherTier = Int32.Parse(otherName.Substring(1));
		
		if(thisTier > otherTier)
		{
			return 1;
		}
		if(thisTier < otherTier)
		{
			return -1;
		}

		return 0;
	}

	public void updateValues(string savedData)
	{
	    // Expects at least four fields in toString order; extra fields are ignored.
	    string[] data = savedData.Split( ',' );

		_isUsable = Boolean.Parse(data[0]);
		_isVisible = Boolean.Parse(data[1]);
		_isUpgraded = Boolean.Parse(data[2]);
		_uses = Int32.Parse(data[3]);
	}

	public Texture getIcon()
	{
		return this.gameObject.GetComponent<MountableData>()._icon;
	}

	public string getData()
	{
		MountableData data = gameObject.GetComponent<MountableData>();

		string stats = data._itemName + "\n";

	    stats += "Type: " + data._location.ToString() + "\n";
		stats += "Crystal Cost: " + _crystalPrice + "\n";
		stats += "Gold Cost: " + _goldPrice + "\n";
		stats += "Stats: \n";

		foreach(PassiveAbility p in data._passiveAbilities)
		{
		    // Values are set before they are read on the next line.
		    p.setIntValues();
			stats += p.ToString() + " " + p.getIntValue() + "\n";
		}
	
		stats += "Is Upgraded: " + _isUpgraded + "\n";
	    
		// The upgrade line appears only when a target name is set.
		if( !_upgradesToName.Equals( string.Empty ) )
	    {
	        stats += "Upgrades to: " + this._upgradesToName + "\n";
	    }
	    
	    stats += "\n";

		return stats;
	}

	private void saveData()
	{
		// Key is "I-" plus the clone-free name, so clones of one prefab share a save slot.
		PlayerPrefs.SetString("I-" + name,toString());
	}
}
