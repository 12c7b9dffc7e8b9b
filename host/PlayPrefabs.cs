// The play prefabs: the three frogs, every world's grounds (types 0 to 12), water (13) and back
// layers, the main-screen set, the wing item; and FillWorldData, the layout tables WorldData holds.
// Blank sprites sized in world units; gravity and jump strength are set so a level can be played.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayPrefabs
{
    /// <summary>Gravity (down), the player's full-charge jump force (mass 1) and the frogs' box.</summary>
    public const float Gravity = 400f, MaxJumpForce = 300f, FrogWidth = 16f, FrogHeight = 20f;
    /// <summary>Ground pieces are 128 high, so one centred at -106 has its top at -42 where the frogs
    /// (centre 10 above their feet) start at y -32; world 4 lifts the ground by 62, so its pieces are
    /// thin platforms (4 high) with the same top. A water tile is 16 wide.</summary>
    public const float GroundHeight = 128f, CloudHeight = 4f, WaterWidth = 16f;
    /// <summary>Widths of ground types 0 to 12: 0-9 plain (harder ones narrower), 10 the long piece,
    /// 11 and 12 the caps before and after it.</summary>
    public static readonly float[] GroundWidths = { 160, 140, 120, 100, 88, 76, 64, 52, 44, 36, 400, 32, 32 };
    static readonly string[] layerTags = { "Background", "BackObject1", "BackObject2", "BackObject3", "BackObject4" };
    // Per layer: sprite size, first position, distance between pieces, the slots (pool offsets).
    static readonly Vector2[] layerSizes = { new Vector2(400, 240), new Vector2(120, 60), new Vector2(90, 80), new Vector2(200, 90), new Vector2(300, 100) };
    static readonly Vector3[] layerFirst = { new Vector3(-300, 0, 0), new Vector3(-315.5f, -42, 0), new Vector3(-305.5f, -5, 0), new Vector3(-200.5f, -5, 0), new Vector3(-300, 20, 0) };
    static readonly float[] layerDistance = { 400, 191, 99, 200, 300 };
    static readonly int[][] layerSlots = { new[] { 0 }, new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7, 8 }, new[] { 9 } };

    /// <summary>Pool number of a ground type (0-12) or water (13) of a world.</summary>
    public static int GroundNum(int world, int type) { return 100 + 20 * world + type; }

    /// <summary>Pool number of a back piece: world 0 uses 0-9 (the main screen's set), world w 20+10w on.</summary>
    public static int BackNum(int world, int slot) { return world == 0 ? slot : 20 + 10 * world + slot; }

    public const int MainGround = 19, WingItem = 1000;

    public static void AddTo(List<PooledObject> pool)
    {
        Physics2D.gravity = new Vector2(0, -Gravity);
        Prefabs.Add(pool, -2, Frog("Alex", "Player", typeof(PlayerController), -2));
        Prefabs.Add(pool, -1, Frog("Amy", "Amy", typeof(AmyController), -1));
        Prefabs.Add(pool, -3, Frog("Billy", "Billy", typeof(BillyController), -3));
        Prefabs.Add(pool, WingItem, Item(), 2);
        Prefabs.Add(pool, MainGround, Ground("Ground", MainGround, 480, GroundHeight, 11, false));
        for (int w = 0; w < 6; w++)
        {
            for (int t = 0; t <= 12; t++)
                Prefabs.Add(pool, GroundNum(w, t), Ground("Ground", GroundNum(w, t), GroundWidths[t], w == 4 ? CloudHeight : GroundHeight, t, t == 10), t >= 10 ? 1 : 2);
            Prefabs.Add(pool, GroundNum(w, 13), Water(GroundNum(w, 13), w == 5), 4);
            for (int k = 0; k < 5; k++)
                foreach (int slot in layerSlots[k])
                    Prefabs.Add(pool, BackNum(w, slot), Back("Back" + k + "-" + slot + (w == 0 ? "" : "w" + w), BackNum(w, slot), k));
        }
    }

    /// <summary>Sets WorldData's inspector lists, first positions and distances for worlds 0 to 5.</summary>
    public static void FillWorldData(WorldData data)
    {
        // Left of -239 and low, the first long piece is one PrefabController always keeps clear of obstacles.
        data.firstGroundPos = new Vector3(-240, -106, 0);
        for (int w = 0; w < 6; w++)
        {
            List<int> grounds = new List<int>();
            for (int t = 0; t <= 13; t++) grounds.Add(GroundNum(w, t));
            Set(data, "grounds_World" + w, grounds);
            for (int k = 0; k < 5; k++)
            {
                List<int> layer = new List<int>();
                foreach (int slot in layerSlots[k]) layer.Add(BackNum(w, slot));
                string name = k == 0 ? "Background" : "BackObject" + k;
                Set(data, (k == 0 ? "background" : "backObjects" + k) + "_World" + w, layer);
                Set(data, "World" + w + "First" + name + "Pos", layerFirst[k]);
                Set(data, "World" + w + name + "Distance", layerDistance[k]);
            }
        }
    }

    static void Set(WorldData data, string field, object value) { typeof(WorldData).GetField(field).SetValue(data, value); }

    static SpriteRenderer Renderer(GameObject go, string sprite, float w, float h)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = Prefabs.Sprite(sprite, w, h);
        return r;
    }

    static GameObject Child(string name, Transform parent, string sprite, float w, float h, Vector3 at)
    {
        GameObject go = Prefabs.Object(name, parent);
        go.transform.localPosition = at;
        if (sprite != null) Renderer(go, sprite, w, h);
        return go;
    }

    static List<Sprite> Sprites(string name, int count, float w, float h)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(Prefabs.Sprite(name + i, w, h));
        return list;
    }

    static T Box<T>(GameObject go, bool trigger, Vector2 size, Vector2 offset) where T : Collider2D
    {
        T c = go.AddComponent<T>();
        c.isTrigger = trigger;
        c.offset = offset;
        if (c is BoxCollider2D b) b.size = size;
        else if (c is CapsuleCollider2D cap) cap.size = size;
        else if (c is CircleCollider2D circle) circle.radius = size.x / 2;
        return c;
    }

    /// <summary>A frog: a dynamic body with a solid 16x20 box (its feet 10 below its centre; Amy's on
    /// her floor collider), a head, five body poses; the player also has a slightly deeper trigger box
    /// that senses what it stands on, trigger colliders on the head, a gauge and a wing.</summary>
    static GameObject Frog(string name, string tag, Type script, int poolNum)
    {
        return Engine.MakeAsset(() =>
        {
            GameObject root = Prefabs.Object(name, null, typeof(Rigidbody2D));
            root.tag = tag;
            if (script != typeof(AmyController)) Box<BoxCollider2D>(root, false, new Vector2(FrogWidth, FrogHeight), Vector2.zero);
            GameObject head = Child(name + "Head", root.transform, name + "Head0", 18, 12, new Vector3(0, 14, 0));
            Vector2 headPos = new Vector2(0, 14);
            List<GameObject> bodies = new List<GameObject>();
            for (int i = 0; i < 5; i++) bodies.Add(Child(name + "Body", root.transform, name + "Body" + i, FrogWidth, FrogHeight, Vector3.zero));
            GameObject dead = script == typeof(BillyController) ? null : Child(name + "Dead", root.transform, name + "Dead", FrogWidth, FrogHeight, new Vector3(0, -2, 0));
            Vector3 left = new Vector3(-88.5f, -32, 0), right = new Vector3(88.5f, -32, 0), side = new Vector3(150, -32, 0);
            if (script == typeof(PlayerController))
            {
                Box<BoxCollider2D>(root, true, new Vector2(FrogWidth - 2, FrogHeight + 4), new Vector2(0, -1));
                Box<CircleCollider2D>(head, true, new Vector2(12, 12), Vector2.zero);
                Box<BoxCollider2D>(head, true, new Vector2(18, 8), Vector2.zero);
                Box<CapsuleCollider2D>(head, true, new Vector2(18, 12), Vector2.zero).enabled = false;
                PlayerController p = root.AddComponent<PlayerController>();
                p.frogHead = head; p.frogHeadPos = headPos; p.bodies = bodies; p.deadBody = dead;
                p.headDefault = Sprites(name + "Head", 3, 18, 12); p.headReverse = Sprites(name + "HeadReverse", 3, 18, 12);
                p.headSad = Sprites(name + "HeadSad", 3, 18, 12); p.headReverseSad = Sprites(name + "HeadReverseSad", 3, 18, 12);
                p.resultLeftPos = left; p.resultRightPos = right; p.resultSidePos = side;
                p.jumpGauge = Child("JumpGauge", root.transform, "gauge", 18, 3, new Vector3(0, -14, 0));
                p.gaugeFill = Child("GaugeFill", p.jumpGauge.transform, "gaugeFill", 16, 2, new Vector3(-8.5f, -14, 0));
                p.wing = Child("Wing", root.transform, "wing0", 24, 12, new Vector3(0, 4, 0));
                p.wingSprite = Sprites("wing", 5, 24, 12).ToArray();
            }
            else if (script == typeof(AmyController))
            {
                AmyController a = root.AddComponent<AmyController>();
                a.frogHead = head; a.frogHeadPos = headPos; a.frogHeadReversePos = new Vector2(-2, 14); a.bodies = bodies; a.deadBody = dead;
                a.headDefault = Sprites(name + "Head", 3, 18, 12); a.headReverse = Sprites(name + "HeadReverse", 3, 18, 12);
                a.headSad = Sprites(name + "HeadSad", 3, 18, 12); a.headReverseSad = Sprites(name + "HeadReverseSad", 3, 18, 12);
                a.resultLeftPos = left; a.resultRightPos = right; a.resultSidePos = side;
                a.floorCollider = Child("AmyFloor", root.transform, null, 0, 0, Vector3.zero);
                Box<BoxCollider2D>(a.floorCollider, false, new Vector2(FrogWidth, FrogHeight), Vector2.zero);
                a.finger = Child("Finger", root.transform, "finger", 8, 10, new Vector3(0, 30, 0));
            }
            else
            {
                BillyController b = root.AddComponent<BillyController>();
                b.frogHead = head; b.frogHeadPos = headPos; b.bodies = bodies;
                b.headDefault = Sprites(name + "Head", 3, 18, 12); b.headReverse = Sprites(name + "HeadReverse", 3, 18, 12);
                b.headSad = Sprites(name + "HeadSad", 3, 18, 12); b.headReverseSad = Sprites(name + "HeadReverseSad", 3, 18, 12);
                b.resultLeftPos = left; b.resultRightPos = right; b.resultSidePos = side;
            }
            root.AddComponent<PrefabController>().poolItemNum = poolNum;
            return root;
        });
    }

    /// <summary>A ground piece: tag Ground, a kinematic body that scrolls, a solid box the size of its
    /// sprite, an ItemSpot on top, and obstacles (trigger boxes on top) on the wider types.</summary>
    static GameObject Ground(string name, int poolNum, float width, float height, int type, bool infinite)
    {
        return Engine.MakeAsset(() =>
        {
            GameObject root = Prefabs.Object(name, null, typeof(Rigidbody2D));
            root.tag = "Ground";
            root.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Renderer(root, "ground" + width + "x" + height, width, height);
            Box<BoxCollider2D>(root, false, new Vector2(width, height), Vector2.zero);
            PrefabController pc = root.AddComponent<PrefabController>();
            pc.poolItemNum = poolNum;
            pc.isInfiniteGround = infinite;
            float top = height / 2;
            if (type <= 10)
                Child("ItemSpot", root.transform, null, 0, 0, new Vector3(0, top + 12, 0)).tag = "ItemSpot";
            List<float> obstacleX = new List<float>();
            if (type == 10) obstacleX.AddRange(new float[] { -120, 60, 120 });
            else if (type <= 5) { obstacleX.Add(-width / 4 - 4); obstacleX.Add(width / 4 + 4); }
            foreach (float x in obstacleX)
            {
                GameObject o = Child("Obstacle", root.transform, "obstacle", 12, 16, new Vector3(x, top + 8, 0));
                o.tag = "Obstacle";
                Box<BoxCollider2D>(o, true, new Vector2(12, 16), Vector2.zero);
                pc.obstacles.Add(o);
            }
            return root;
        });
    }

    /// <summary>A water tile: no collider (a frog falls through), four animated frames; in world 5 a
    /// fire above it with two frames.</summary>
    static GameObject Water(int poolNum, bool fire)
    {
        return Engine.MakeAsset(() =>
        {
            GameObject root = Prefabs.Object("Water", null, typeof(Rigidbody2D));
            root.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Renderer(root, "water0", WaterWidth, 16);
            root.AddComponent<PrefabController>().poolItemNum = poolNum;
            root.AddComponent<WaterAnimation>().waterImage = Sprites("water", 4, WaterWidth, 16);
            if (fire)
            {
                GameObject f = Child("Fire", root.transform, "fire0", 12, 16, new Vector3(0, 16, 0));
                f.AddComponent<FireAnimation>().fireImage = Sprites("fire", 2, 12, 16);
            }
            return root;
        });
    }

    static GameObject Back(string name, int poolNum, int layer)
    {
        return Engine.MakeAsset(() =>
        {
            GameObject root = Prefabs.Object(name, null, typeof(Rigidbody2D));
            root.tag = layerTags[layer];
            root.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Renderer(root, "back" + layer, layerSizes[layer].x, layerSizes[layer].y);
            root.AddComponent<PrefabController>().poolItemNum = poolNum;
            return root;
        });
    }

    /// <summary>The wing item: a kinematic body that scrolls with the ground and a trigger circle.</summary>
    static GameObject Item()
    {
        return Engine.MakeAsset(() =>
        {
            GameObject root = Prefabs.Object("WingItem", null, typeof(Rigidbody2D));
            root.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Renderer(root, "item", 12, 12);
            Box<CircleCollider2D>(root, true, new Vector2(14, 14), Vector2.zero);
            ItemController ic = root.AddComponent<ItemController>();
            ic.poolItemNum = WingItem;
            ic.itemSprite = Prefabs.Sprite("item", 12, 12);
            ic.flashSprite = Prefabs.Sprite("itemFlash", 12, 12);
            ic.effectSprite = Sprites("itemEffect", 8, 12, 12).ToArray();
            return root;
        });
    }
}
