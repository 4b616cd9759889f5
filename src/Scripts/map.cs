/*
 * Builds a grid of sprite tiles from the fixed ciw table when the object starts, with one child
 * object per cell. It also rescales the whole map every frame. Start visits the cells diagonal by
 * diagonal and passes each one to AddTile, which positions the sprite and takes its name from
 * tiles via ciw[y][x].
 */
using System;
using UnityEngine;

[System.Serializable]
public class map : MonoBehaviour {
    public float scale = 0.5f;
    public tk2dSpriteCollectionData spriteCollection;
    public TBuilding bilding;
    public TBuilding[] bildings;
    int mapSize = 10;
    int[][] ciw = new int[][] { 
        new int[] { 7, 0, 4, 0, 0, 0, 0, 0, 0, 0 },
        new int[] { 0, 3, 0, 0, 6, 0, 0, 0, 0, 0 },
        new int[] { 2, 0, 0, 5, 0, 0, 0, 0, 0, 0 },
        new int[] { 0, 0, 0, 8, 0, 0, 0, 0, 0, 0 },
        new int[] { 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 },
        new int[10],
        new int[10],
        new int[10],
        new int[10],
        new int[10],
    };
    string[] tiles = new string[] { "tile", "b1", "b2", "b3", "b4", "b5", "b6", "b7", "b8" };
    public virtual void Start() {
        int a = 0;
        int x = 0;
        int y = 0;
        // With mapSize 10 there are 19 diagonals (x+y from 0 to 18). Diagonal y uses x from 0 to y
        // up to y=9, then x from y-9 to 9, so each of the 100 cells is added exactly once.
        int addend = mapSize * 2-1;
        y = 0;
        for (; y < addend; ++y) {
            if (y <= (float)addend/2) {
                for (x = 0; x <= y; ++x) {
                    ++a;
                    AddTile(x, y - x);
                }
            } else {
                for (x = y - addend / 2; x <= addend / 2; ++x) {
                    ++a;
                    AddTile(x, y - x);
                }
            }
        }
        ((dragable)GetComponent(typeof(dragable))).OnClick = delegate { Click(); };
    }
    public virtual void AddTile(int x, int y) {
        int addend = mapSize * 2 - 1;
        int a = y + x;
        int b = a * -150;
        int c = (addend / 2-1) * 85;
        GameObject m = new GameObject("tile");
        Transform t = m.transform;
        t.parent = transform;
        // Screen x works out to 150*(x-y), and each diagonal sits 85 lower and nearer the camera.
        // For example, x=2,y=1 gives (150, 425, -3).
        t.localPosition = new Vector3(b + x * 300, c - a * 85, -a);
        tk2dSprite s = (tk2dSprite)m.AddComponent(typeof(tk2dSprite));
        // Each ciw entry indexes tiles, so it must stay between 0 and 8.
        s.SetSprite(spriteCollection, tiles[ciw[y][x]]);
    }
    public virtual void Update() {
        transform.localScale = new Vector3(scale, scale, 1);
    }
    public virtual void Click() {
        print(2);
    }
}
[System.Serializable]
public class TBuilding {
    public string name;
}
