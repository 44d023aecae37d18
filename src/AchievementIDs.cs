/*
 * Builds a static lookup from achievement name strings to integer ids. The table stays null until
 * initDictionary runs, so any lookup through id before that call throws a null reference
 * exception.
 */
using UnityEngine;
using System.Collections.Generic;
using Gree.Unity ;

public class AchievementIDs : MonoBehaviour {
	#region Public Variables
	public static Dictionary<string, int> id;
	#endregion
	
	#region Public Functions
	public static void initDictionary () {
		// Each call builds a fresh dictionary rather than adding to the old one, so calling it
		// twice does not hit the duplicate-key exception that Dictionary.Add throws.
		id = new Dictionary<string, int> ();
		id.Add ("AndSoItBegins", 1680752);
		id.Add ("DukeSlashalot", 1680762);
		id.Add ("LordBoastalot", 1680772);
		id.Add ("MonsterBasher", 1680782);
		id.Add ("OpenSaysMe", 1680792);
		id.Add ("Collector", 1680802);
		id.Add ("EarlKarmaFun", 1680812);
		id.Add ("SirLaughalot", 1680822);
		id.Add ("ElDesperado", 1680832);
		id.Add ("EmperorQuickHit", 1680842);
		id.Add ("Mazecrafty", 1680852);
		id.Add ("Collectorama", 1680862);
		id.Add ("WeaponSmithy", 1680872);
		id.Add ("ArmorSmithy", 1680882);
		id.Add ("WeaponRack", 1680892);
		id.Add ("Arsenal", 1680902);
		id.Add ("Boutique", 1680912);
		id.Add ("OutletMall", 1680922);
		id.Add ("SmithingMachine", 1680932);
		id.Add ("OoooShiny", 1680942);
		id.Add ("TemplarStash", 1680952);
		id.Add ("SwissBank", 1680962);
		id.Add ("DragonsHoard", 1680972);
		id.Add ("FortKnox", 1680982);
		id.Add ("99Complete", 1681072);
		id.Add ("Gladiator", 1681002);
	}
	#endregion
}
