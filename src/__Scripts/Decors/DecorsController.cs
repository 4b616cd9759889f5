/*
 * Creates, tracks and destroys decoration objects parented under this component, and publishes the
 * last-awakened controller as a static instance. Add finds a tk2d sprite collection and builds a
 * decor, either from a prefab or as a sprite object. It then appends the decor to Decors, which
 * Delete and Clear shrink again.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityScript.Lang;

public class DecorsController : MonoBehaviour
{
    [System.NonSerialized]
    public static DecorsController instance;

    public RuntimeAnimatorController foliageController;

    public Decor[] Decors;

    public virtual void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Resets to an empty array rather than null, so the foreach loops here and in EnableColliders
    /// stay valid.
    /// </summary>
    public virtual void Clear()
    {
        foreach (var i in this.Decors)
        {
            UnityEngine.Object.Destroy(i.gameObject);
        }
        this.Decors = new Decor[0];
    }

    public virtual Decor Add(string name, string collection)
    {
        Decor decor = null;

        // коллекция
        tk2dSpriteCollectionData sdata = null;
        // Lookup order: collection plus the 1366x768 suffix, then plus the plain suffix, then the
        // bare name; if none loads, Add returns null.
        sdata = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>((collection + "_1366x768_SpriteCollection"));
        if (!sdata)
        {
            sdata = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>((collection + "_SpriteCollection"));
            if (!sdata)
            {
                sdata = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>((collection));
                if (!sdata)
                {
                    Debug.LogError("коллекция не найдена: " + collection);
                    return null;
                }
            }
        }

        // создать игрушку родитель
        if (sdata.GetSpriteIdByName(name, -1) == -1)
        {
            GameObject childDecorPrefab = (((GameObject)Resources.Load("Prefabs/Decors/" + name, typeof(GameObject))) as GameObject);
            if (!childDecorPrefab)
            {
                Debug.Log("Этот объект еще не создан");
                return null;
            }

            GameObject go = (GameObject)UnityEngine.Object.Instantiate(childDecorPrefab);
            decor = go.GetComponent(typeof(Decor)) as Decor;
            decor.transform.parent = transform;
            decor.transform.localScale = new Vector3((float)1, (float)1, (float)1);

            // For decorfire on a level whose characters 1-2 are "18" (for example "L18a"), all
            // child emitters, inactive ones included, stop emitting.
            if (name == "decorfire" && LevelController.instance.LevelName.Length > 2 && (LevelController.instance.LevelName.Substring(1, 2) == "18"))
            {
                Component[] emitters = decor.GetComponentsInChildren(typeof(ParticleEmitter), true);
                for (int i = 0; i < emitters.Length; i++)
                {
                    ParticleEmitter emitter = ((ParticleEmitter)emitters[i]);
                    emitter.emit = false;
                }
            }

        }
        else
        {

            GameObject go2 = new GameObject(("decor_" + name));
            go2.transform.parent = transform;
            go2.transform.localPosition = new Vector3((float)0, (float)0, (float)0);
            go2.transform.localScale = new Vector3((float)1, (float)1, (float)1);

            tk2dSprite sprite = ((tk2dSprite)go2.AddComponent(typeof(tk2dSprite)));
            ((tk2dBaseSprite)sprite).SetSprite(sdata, name);
            decor = ((Decor)go2.AddComponent(typeof(Decor)));

            // Names containing any of these substrings get the foliage Animator, started at a
            // random normalized time.
            if (name.IndexOf("green") != -1 || name.IndexOf("fir") != -1 || name.IndexOf("wood") != -1 || name.IndexOf("spruce") != -1 || name.IndexOf("grass") != -1 || name.IndexOf("bush") != -1)
            {
                Animator animator = ((Animator)go2.AddComponent(typeof(Animator)));
                animator.runtimeAnimatorController = foliageController;
                animator.Play("foliage_anim", -1, Random.value);
            }

        }

        decor.CollectionName = collection;
        decor.Name = name;
        // Case-sensitive: only a capital "Green" starts the AnimWind coroutine.
        if (name.Contains("Green"))
        {
            StartCoroutine_Auto(decor.AnimWind());
        }

        // Appending converts to a UnityScript Array and back, allocating a new array.
        Array decorsList = (Array)Decors;
        decorsList.Add(decor);
        Decors = (Decor[])decorsList.ToBuiltin(typeof(Decor));

        return decor;
    }

    public virtual void Delete(Decor decor)
    {
        if (!decor)
            return;

        // A null or destroyed decor returns early; otherwise it leaves the list before being
        // destroyed.
        Array decorsList = (Array)Decors;
        decorsList.Remove(decor);
        Decors = (Decor[])decorsList.ToBuiltin(typeof(Decor));

        UnityEngine.Object.Destroy(((Component)decor).gameObject);
    }

    public void EnableColliders(bool enable)
    {
        foreach (var i in this.Decors)
        {
            // Skips destroyed entries; the others need a collider.
            if (i)
            {
                i.collider.enabled = enable;
            }
        }
    }
}
