/*
 * Pools short-lived combat pop-up icons behind a lazily created singleton. The static Create*
 * helpers pick an icon name, often at random, and a screen spot, then call CreateCombatIcon, which
 * routes to the singleton's DoIconCreate. That method reuses an icon from the free list or builds
 * a new one with a FadeIconEffect. When the fade ends, the effect's callback DecalFadeFinished
 * moves the icon from the fading list back to the free list, so icons cycle through the pool
 * instead of being destroyed.
 */
using System.Collections.Generic;

public class CombatDecals : UnityEngine.MonoBehaviour {

    public CombatDecals() : base() { }

    const int NUM_DECALS_AVAIL = 10;

    /// <summary>
    /// Parent for every icon this pool builds; created in Awake and itself parented under this
    /// object.
    /// </summary>
    UIContainer _container;
    /// <summary>
    /// Icons handed out and still fading; DoIconCreate adds to this list and DecalFadeFinished
    /// moves entries out of it.
    /// </summary>
    List<UI3DIcon> _fadingIcons;
    /// <summary>
    /// Icons whose fade has finished and are ready for reuse, kept in the order they finished,
    /// oldest first.
    /// </summary>
    List<UI3DIcon> _freeIcons;


    //Singleton management
    static CombatDecals _instance;

    /// <summary>
    /// Builds a GameObject holding the single instance on first call. AddComponent runs Awake at
    /// once, so the lists and container exist before the instance is returned.
    /// </summary>
    public static CombatDecals GetInstance() {
        if (_instance == null) {
            var obj = new UnityEngine.GameObject("CombatDecals");
            _instance = obj.AddComponent<CombatDecals>();
        }

        return _instance;
    }

    public void Awake() {
        _container = UIContainer.CreateContainer();
        _container.transform.parent = this.transform;

        _fadingIcons = new List<UI3DIcon>();
        _freeIcons = new List<UI3DIcon>();
    }

    //Decal management
    public UI3DIcon GetNextFreeIcon() {
        // Takes from the front while DecalFadeFinished appends at the back, so the icon that
        // finished fading earliest is reused first. Null means nothing is free, which tells
        // DoIconCreate to build a new icon.
        if (_freeIcons.Count > 0) {
            UI3DIcon result = _freeIcons[0];
            _freeIcons.RemoveAt(0);

            return result;
        }

        return null;
    }

    /// <summary>
    /// Destroys every pooled icon, fading or free, then empties both lists, so the next request
    /// builds fresh icons.
    /// </summary>
    public void ClearAllDecals() {
        for (int i = 0; i < _fadingIcons.Count; ++i) {
            _fadingIcons[i].DestroyElement();
        }
        for (int i = 0; i < _freeIcons.Count; ++i) {
            _freeIcons[i].DestroyElement();
        }

        _fadingIcons.Clear();
        _freeIcons.Clear();
    }

    //Called when a decal fades
    public void DecalFadeFinished(UI3DIcon icon) {
        // Hooked to each icon's FadeIconEffect in DoIconCreate; moves the finished icon from the
        // fading list to the free list rather than destroying it.
        _fadingIcons.Remove(icon);
        _freeIcons.Add(icon);
    }

    /// <summary>
    /// The float Range overload includes both ends, so each coordinate falls in the middle half of
    /// the screen, e.g. (0.25, 0.7).
    /// </summary>
    public static UnityEngine.Vector2 GenerateRandomIconPosition() {
        return new UnityEngine.Vector2(
            UnityEngine.Random.Range(0.25f, 0.75f),
            UnityEngine.Random.Range(0.25f, 0.75f)
            );
    }

    //Static functions for icon "creation", which just gets an icon from the pool if its available
    public static UI3DIcon CreateProgressionIcon(int level) {
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();

        // Levels above the spree cap are clamped to it, e.g. level 7 with a cap of 5 asks for
        // progression_5; there is no lower bound.
        if (level > CombatSystem.GetMaxSprees()) { level = CombatSystem.GetMaxSprees(); }

        UI3DIcon icon = CreateCombatIcon("progression_" + level);
        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, 1f); }
        return icon;

    }

    public static UI3DIcon CreateRandomDamageIcon() {
        UI3DIcon icon = null;
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();

        // The int Range overload excludes its upper bound, so this yields 1 to 4 with each of the
        // four names equally likely, and the default branch is not reached.
        switch (UnityEngine.Random.Range(1, 5)) {
            case 1: icon = CreateCombatIcon("bam"); break;
            case 2: icon = CreateCombatIcon("pow"); break;
            case 3: icon = CreateCombatIcon("wham"); break;
            case 4: icon = CreateCombatIcon("zonk"); break;
            default: icon = CreateCombatIcon("bam"); break;
        }

        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateRandomHurtIcon() {
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();
        
        UI3DIcon icon = CreateCombatIcon("ouch");
        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateLuckyIcon() {
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();
        UI3DIcon icon = CreateCombatIcon("lucky");
        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateShieldIcon() {
        UI3DIcon icon = CreateCombatIcon("shield");
        // Shield and fight icons go to the fixed screen centre instead of a random spot.
        if (icon != null) { icon.SetRelativeScreenPosition(new UnityEngine.Vector2(0.5f, 0.5f), -1f); }
        return icon;
    }

    public static UI3DIcon CreateFightIcon() {
        UI3DIcon icon = CreateCombatIcon("fight");
        if (icon != null) { icon.SetRelativeScreenPosition(new UnityEngine.Vector2(0.5f, 0.5f), -1f); }
        return icon;
    }

    public static UI3DIcon CreateDodgeIcon() {
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();
        UI3DIcon icon = CreateCombatIcon("dodge");
        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateRandomMistakeIcon() {
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();
        UI3DIcon icon = CreateCombatIcon("oops");
        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateRandomGoodJobIcon() {
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();
        UI3DIcon icon = CreateCombatIcon("nice");
        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateRandomPerfectIcon() {
        UI3DIcon icon = null;
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();

        // Range(1, 4) yields 1 to 3, one value per name.
        switch (UnityEngine.Random.Range(1, 4)) {
            case 1: icon = CreateCombatIcon("perfect"); break;
            case 2: icon = CreateCombatIcon("superb"); break;
            case 3: icon = CreateCombatIcon("unbelievable"); break;
            default: icon = CreateCombatIcon("perfect"); break;
        }

        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }

        return icon;
    }

    /// <summary>
    /// Passes its fade time through to the pool and, unlike the other helpers, sets no screen
    /// position.
    /// </summary>
    public static UI3DIcon CreateRandomSplatIcon(float fadeTime = 0.5f) {
        UI3DIcon icon = null;

        switch (UnityEngine.Random.Range(1, 4)) {
            case 1: icon = CreateCombatIcon("splat_1", fadeTime); break;
            case 2: icon = CreateCombatIcon("splat_2", fadeTime); break;
            case 3: icon = CreateCombatIcon("splat_3", fadeTime); break;
            default: icon = CreateCombatIcon("splat_1", fadeTime); break;
        }

        return icon;
    }

    public static UI3DIcon CreateRandomBlockIcon() {
        UI3DIcon icon = null;
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();

        // Range(1, 3) yields only 1 or 2, so each block name is equally likely.
        switch (UnityEngine.Random.Range(1, 3)) {
            case 1: icon = CreateCombatIcon("niceblock"); break;
            case 2: icon = CreateCombatIcon("greatblock"); break;
            default: icon = CreateCombatIcon("niceblock"); break;
        }

        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }

    public static UI3DIcon CreateRandomSpellIcon() {
        UI3DIcon icon = null;
        UnityEngine.Vector2 screenPosition = GenerateRandomIconPosition();

        // As above, 1 or 2, so ZAP and SHAZAM are equally likely.
        switch (UnityEngine.Random.Range(1, 3)) {
            case 1: icon = CreateCombatIcon("ZAP"); break;
            case 2: icon = CreateCombatIcon("SHAZAM"); break;
            default: icon = CreateCombatIcon("SHAZAM"); break;
        }

        if (icon != null) { icon.SetRelativeScreenPosition(screenPosition, -1f); }
        return icon;
    }


    //Generic function for creating an icon
    UI3DIcon DoIconCreate(string iconName, float fadeTime = 0.5f) {
        UI3DIcon icon = GetNextFreeIcon();

        //If we don't have a free one, create it
        if (icon == null) {
            // A new icon gets its texture at natural size, a FadeIconEffect told not to destroy
            // it, and the DecalFadeFinished callback that later returns it to the pool; the
            // effect, callback and container parent stay with the icon across reuses.
            icon = UI3DIcon.Create3DIconAtRealSize("UIIcons/" + iconName);

            FadeIconEffect fader = icon.gameObject.AddComponent<FadeIconEffect>();
            fader._destroyWhenFinished = false;
            fader._fadeTime = fadeTime;
            fader.FadeFinishedCallback += new FadeIconEffect.FadeFinishedHandler(DecalFadeFinished);

            _fadingIcons.Add(icon);
            icon.transform.parent = _container.transform;
        }
        else {
            // A reused icon keeps its fader and parent; only its texture, pixel size and fade
            // timer are replaced, so one pooled icon can show any name.
            UnityEngine.Texture tex = (UnityEngine.Texture)AssetLoader.Load("Textures/UIIcons/" + iconName, typeof(UnityEngine.Texture));
            icon.SetTexture(tex);
            icon.SetPixelDimensions(tex.width, tex.height);
            FadeIconEffect fader = icon.gameObject.GetComponent<FadeIconEffect>();
            fader.Reset(fadeTime);

            _fadingIcons.Add(icon);
        }

        // Applied to new and reused icons alike, so decals neither register hits nor consume
        // events.
        icon.SetCanBeHit(false);
        icon.SetConsumesEvents(false);

        icon.Show();

        return icon;
    }

    /// <summary>
    /// Static entry point used by every helper; it creates the singleton on first use.
    /// </summary>
    public static UI3DIcon CreateCombatIcon(string iconName, float fadeTime = 0.5f) {
        return GetInstance().DoIconCreate(iconName, fadeTime);
    }
}
