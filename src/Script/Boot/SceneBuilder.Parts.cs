/*
 * Builds the scene's objects and fills the references left empty after wiring. Go creates every
 * object and records it in created, and Text, Sr and Box build on it. Add and component
 * placeholders pass through Share, so the first component of each listed class becomes the one
 * every later lookup returns. Blank keeps one texture per size but makes a new sprite on each
 * call. FillBlankReferences must run after the explicit wiring: it scans the recorded objects and
 * gives each empty serialized reference a shared object or a new placeholder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

// The pieces the scene is made of: objects, texts, blank art, and the filler for the references the scene left blank.
public static partial class SceneBuilder
{
    // Classes the scene holds once: every reference to one of them is the same object.
    static readonly Type[] sharedTypes =
    {
        typeof(GameManager), typeof(RgBoot), typeof(RgSoundManager), typeof(RgInputManager), typeof(LocalizeHelper),
        typeof(PopupController), typeof(ScreenTransitionController), typeof(HudManager), typeof(CameraController),
        typeof(CursorController), typeof(CursorView), typeof(BonusManager), typeof(MusicPlayer), typeof(LevelTypes),
        typeof(BalanceParameters), typeof(SpriteCollections), typeof(BonusTypes), typeof(HomeRoomManager),
        typeof(MissionManager), typeof(LevelManager), typeof(ShopManager), typeof(CutSceneManager),
        typeof(MainMenuManager), typeof(GarageController), typeof(CharacterController), typeof(LeafManager),
        typeof(TvVhsManager), typeof(ActionWheel), typeof(SprayController), typeof(ItemToCleanManager), typeof(Camera)
    };

    /// <summary>
    /// Keyed by exact runtime class. Placeholder looks fields up by their declared type, so a field
    /// typed as a base class of a shared class does not match.
    /// </summary>
    static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    /// <summary>
    /// Every object Go made, in creation order, placeholders included; FillBlankReferences starts
    /// its scan from these.
    /// </summary>
    static readonly List<GameObject> created = new List<GameObject>();
    /// <summary>
    /// Keyed by (width, height). Blank(8, 8) called twice reuses one texture but returns two
    /// separate sprites.
    /// </summary>
    static readonly Dictionary<(int, int), Texture2D> blankTextures = new Dictionary<(int, int), Texture2D>();
    static TMP_FontAsset font;

    static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays is false, so the local position set next is relative to the
            // parent.
            go.transform.SetParent(parent, false);
        }

        // z is always 0; x and y are local, so with no parent they are world coordinates.
        go.transform.localPosition = new Vector3(x, y, 0f);
        // Components added later to an inactive object do not run Awake until the object is
        // activated.
        go.SetActive(active);
        created.Add(go);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true) where T : Component
    {
        T component = Go(name, parent, x, y, active).AddComponent<T>();
        Share(component);
        return component;
    }

    static void Share(Component component)
    {
        // Only an exact class in sharedTypes counts, and only the first instance; later ones stay
        // separate and are never returned by Placeholder.
        if (Array.IndexOf(sharedTypes, component.GetType()) >= 0 && !shared.ContainsKey(component.GetType()))
        {
            shared[component.GetType()] = component;
        }
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "", float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = Go(name, parent, x, y, active);
        // Added before the text component, so the label has a RectTransform.
        go.AddComponent<RectTransform>();
        TextMeshProUGUI label = go.AddComponent<TextMeshProUGUI>();
        label.font = font;
        label.text = text;
        return label;
    }

    static SpriteRenderer Sr(string name, Transform parent, Sprite sprite, float x = 0f, float y = 0f, bool active = true)
    {
        SpriteRenderer sr = Go(name, parent, x, y, active).AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        return sr;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool isTrigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return box;
    }

    static BoxCollider2D Box(string name, Transform parent, float x, float y, float width, float height) =>
        Box(Go(name, parent, x, y), width, height);

    // Art is a blank placeholder: a plain opaque rectangle of the size the code measures, 1 pixel per unit (the game
    // only reads sprite textures, so one texture per size serves them all).
    static Sprite Blank(int width = 8, int height = 8)
    {
        if (!blankTextures.TryGetValue((width, height), out Texture2D texture))
        {
            texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            Color[] pixels = new Color[width * height];
            Array.Fill(pixels, Color.white);
            texture.SetPixels(pixels);
            texture.Apply();
            blankTextures[(width, height)] = texture;
        }

        // Centred pivot at 1 pixel per unit, so Blank(160, 40) spans 160 by 40 world units around
        // the object.
        return Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 1f);
    }

    static List<Sprite> Blanks(int count, int width = 8, int height = 8)
    {
        List<Sprite> sprites = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            sprites.Add(Blank(width, height));
        }

        return sprites;
    }

    static Material NewMaterial() => new Material(Shader.Find("Sprites/Default"));

    // The filler: every serialized UnityEngine.Object reference of the scene's own components that the explicit
    // wiring left null gets the shared object of its class, or else a blank placeholder (an inactive child object
    // with the needed engine component, a blank sprite, texture or material), as a scene always has something there.
    static void FillBlankReferences()
    {
        // Only the game's own classes are scanned; engine components such as SpriteRenderer are
        // left as they are.
        Assembly game = typeof(GameManager).Assembly;
        List<Component> pending = new List<Component>();
        foreach (GameObject go in created.ToArray())
        {
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component.GetType().Assembly == game)
                {
                    pending.Add(component);
                }
            }
        }

        // Count is read again on each pass, so components appended below are filled in the same
        // loop.
        for (int i = 0; i < pending.Count; i++)
        {
            Component target = pending[i];
            // Climbs base classes while they are still the game's own, stopping at MonoBehaviour.
            // DeclaredOnly reaches each class's private fields exactly once.
            for (Type t = target.GetType(); t.Assembly == game; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The second o uses Unity's bool conversion, so a destroyed object counts as
                    // empty and is replaced.
                    if (!IsSerialized(field) || !typeof(Object).IsAssignableFrom(field.FieldType) || field.GetValue(target) is Object o && o)
                    {
                        continue;
                    }

                    // Read before Placeholder, because Placeholder's Share may register this type.
                    bool isNew = !shared.ContainsKey(field.FieldType);
                    Object placeholder = Placeholder(field.FieldType, field.Name, target.gameObject);
                    // No placeholder fits this type, so the field stays null.
                    if (placeholder == null)
                    {
                        continue;
                    }

                    field.SetValue(target, placeholder);
                    // A newly made shared game component has empty references of its own, so it
                    // joins the queue; a reused shared one has already been queued.
                    if (isNew && placeholder is Component component && component.GetType().Assembly == game)
                    {
                        pending.Add(component);
                    }
                }
            }
        }
    }

    static Object Placeholder(Type type, string name, GameObject owner)
    {
        if (shared.TryGetValue(type, out Component one))
        {
            return one;
        }

        if (type == typeof(GameObject))
        {
            // Named after the field and parented to the component's object; inactive so it renders
            // nothing and runs nothing.
            return Go(name, owner.transform, active: false);
        }

        if (type == typeof(Sprite))
        {
            return Blank();
        }

        if (type == typeof(Texture2D) || type == typeof(Texture))
        {
            // Both field types get the 8 by 8 blank texture.
            return Blank().texture;
        }

        if (type == typeof(Material))
        {
            return NewMaterial();
        }

        if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
        {
            return ScriptableObject.CreateInstance(type);
        }

        if (typeof(Component).IsAssignableFrom(type))
        {
            Type concrete = type == typeof(Collider2D) ? typeof(BoxCollider2D) : type == typeof(Renderer) ? typeof(SpriteRenderer) : type == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : type;
            // the game's own components that are not the scene's one-of-a-kind managers are left to the explicit
            // wiring: many such fields are state the code sets and null-checks (selected..., related..., hovered...)
            bool ownClass = concrete.Assembly == typeof(GameManager).Assembly && Array.IndexOf(sharedTypes, concrete) < 0;
            // Null here leaves the field empty for the code that sets it at run time.
            if (ownClass || concrete.IsAbstract || concrete == typeof(MonoBehaviour) || concrete == typeof(Behaviour) || concrete == typeof(Component))
            {
                return null;
            }

            GameObject go = Go(name, owner.transform, active: false);
            // A Transform cannot be added as a component, so the new object's own transform is
            // used.
            Component component = concrete == typeof(Transform) ? go.transform : go.AddComponent(concrete);
            if (component is TMP_Text text)
            {
                text.font = font;
            }

            // For a shared class such as Camera, the first placeholder becomes the one that every
            // later field of that class receives.
            Share(component);
            return component;
        }

        return null;
    }

    static bool IsSerialized(FieldInfo field)
    {
        // readonly, const, [NonSerialized] and delegate fields are skipped; otherwise a field
        // counts if it is public or carries [SerializeField], inherited attributes included.
        if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
        {
            return false;
        }

        return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
    }
}
