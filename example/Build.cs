/*
 * Assembles scene objects and prefabs in code. Go creates and places a GameObject, and the other
 * helpers layer components on it through Add, so a setup callback can set fields before the object
 * is returned. Prefabs gives an inactive holder whose children serve as templates. Clip turns
 * "time:Function[:argument]" strings into animation events, and Button wires persistent click
 * listeners. Placeholders runs over a finished scene. It walks every script's serialized fields
 * and fills null strings and empty Sprite and AudioClip fields and lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Helpers that put scenes and prefabs together in code, with blank placeholder art and sound.
/// </summary>
public static class Build
{
    /// <summary>
    /// Shared by every 1 by 1 renderer and by Placeholders. Sprite makes a new sprite for any other
    /// size, so this one is never resized.
    /// </summary>
    public static readonly Sprite BlankSprite = new Sprite("blank");
    /// <summary>
    /// Half a second of mono sound: 22050 samples at 44100 Hz, not streamed.
    /// </summary>
    public static readonly AudioClip BlankClip = AudioClip.Create("blank", 22050, 1, 44100, false);

    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the local transform, so the x and y set next are relative to the
            // parent; without a parent they are world coordinates.
            go.transform.SetParent(parent, false);
        }
        // z is always 0, so every object built here lies in one plane.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>An inactive holder: objects under it are prefabs that only serve to be cloned.</summary>
    public static Transform Prefabs(string name = "Prefabs")
    {
        GameObject holder = Go(name);
        // Children inherit the inactive state, so templates under this holder stay inert until
        // they are cloned.
        holder.SetActive(false);
        return holder.transform;
    }

    public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        T component = go.AddComponent<T>();
        // The callback runs right after AddComponent, so every field it sets is in place before
        // the caller touches the component.
        setup?.Invoke(component);
        return component;
    }

    public static SpriteRenderer Sprite(GameObject go, float width = 1, float height = 1)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        // A 1 by 1 request shares BlankSprite. Any other size gets its own sprite; Sprite(sky, 24,
        // 14), for example, yields a fresh 24 by 14 sprite.
        renderer.sprite = width == 1 && height == 1 ? BlankSprite : new Sprite("blank") { size = new Vector2(width, height) };
        return renderer;
    }

    /// <summary>A child holding the art: renderer and animator.</summary>
    public static GameObject Art(GameObject parent, string name = "Sprite", float x = 0, float y = 0)
    {
        // The renderer and animator go on a child rather than on parent. Callers fetch them back
        // with GetComponent on the returned child.
        GameObject art = Go(name, parent.transform, x, y);
        Sprite(art);
        art.AddComponent<Animator>();
        return art;
    }

    /// <summary>
    /// The offset is relative to the object, and trigger decides whether the box blocks or only
    /// reports overlaps.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger, float x = 0, float y = 0) =>
        Add<BoxCollider2D>(go, c => { c.size = new Vector2(width, height); c.isTrigger = trigger; c.offset = new Vector2(x, y); });

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger) =>
        Add<CircleCollider2D>(go, c => { c.radius = radius; c.isTrigger = trigger; });

    public static Rigidbody2D Body(GameObject go, float gravityScale, bool kinematic = false) =>
        Add<Rigidbody2D>(go, b => { b.gravityScale = gravityScale; b.isKinematic = kinematic; });

    public static Text Text(string name, Transform parent, string text = "")
    {
        // The text object sits at the parent's origin, since Go is called without x and y.
        Text t = Add<Text>(Go(name, parent));
        t.text = text;
        return t;
    }

    /// <summary>A button whose click calls the named public method of the target, with its argument.</summary>
    public static Button Button(string name, Transform parent, Object target, string method, string argument = null)
    {
        GameObject go = Go(name, parent);
        Add<Image>(go);
        Button button = Add<Button>(go);
        // The target and method are stored by name together with the optional string argument.
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>A clip of that length; each event is "time:Function" or "time:Function:argument".</summary>
    public static AnimationClip Clip(float length, params string[] events)
    {
        AnimationClip clip = new AnimationClip { name = "clip", length = length };
        foreach (string e in events)
        {
            // "0.25:CallParentAnimationEvent:Hidding" gives time 0.25, function
            // CallParentAnimationEvent and argument Hidding. A string without a colon throws on
            // parts[1].
            string[] parts = e.Split(':');
            // The time is parsed with the invariant culture so "0.05" reads the same under any
            // locale. A two-part string leaves stringParameter null.
            clip.AddEvent(new AnimationEvent
            {
                time = float.Parse(parts[0], CultureInfo.InvariantCulture),
                functionName = parts[1],
                stringParameter = parts.Length > 2 ? parts[2] : null
            });
        }
        return clip;
    }

    /// <summary>
    /// What the inspector gives every script: empty lists instead of none, empty strings, and a blank
    /// placeholder in every empty Sprite and AudioClip field and list.
    /// </summary>
    public static void Placeholders()
    {
        // Passing true includes inactive objects, so scripts under the inactive prefab holders are
        // filled as well.
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>(true))
        {
            // Walks from the script's own type up to, but not into, MonoBehaviour. With
            // DeclaredOnly, each field is seen once, at the class that declares it.
            for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields the inspector would serialize are touched: public ones and those
                    // marked SerializeField.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    {
                        Fill(f, script);
                    }
                }
            }
        }
    }

    static void Fill(FieldInfo f, object owner)
    {
        object value = f.GetValue(owner);
        // Only null or empty values change, but a list field is always written back. Casting to
        // UnityEngine.Object makes the null checks use Unity's equality, so a destroyed Sprite or
        // clip also counts as empty.
        if (f.FieldType == typeof(string) && value == null)
        {
            f.SetValue(owner, string.Empty);
        }
        else if (f.FieldType == typeof(Sprite) && (Object)value == null)
        {
            f.SetValue(owner, BlankSprite);
        }
        else if (f.FieldType == typeof(AudioClip) && (Object)value == null)
        {
            f.SetValue(owner, BlankClip);
        }
        else if (typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.IsGenericType)
        {
            // A null list is created from the field's own type, so a List<Sprite> field becomes an
            // empty List<Sprite>. Arrays are IList but not generic, so they never reach this
            // branch.
            IList list = (IList)value ?? (IList)Activator.CreateInstance(f.FieldType);
            Type item = f.FieldType.GetGenericArguments()[0];
            // Only an empty list gets one placeholder. A list that has items, or that holds
            // another item type, keeps its contents.
            if (list.Count == 0 && item == typeof(Sprite))
            {
                list.Add(BlankSprite);
            }
            else if (list.Count == 0 && item == typeof(AudioClip))
            {
                list.Add(BlankClip);
            }
            f.SetValue(owner, list);
        }
    }
}
