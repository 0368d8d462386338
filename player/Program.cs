// The start: stands in for the Unity player. It loads the inspector values, runs frames until the home screen
// shows, then reads one command a line from standard input (README, "The player"); game time passes only with wait.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// The object a down command touched. Move and up send their events to it wherever the pointer
    /// has gone since, until up or the next down releases it.
    /// </summary>
    static GameObject _pressed;
    /// <summary>
    /// Set by the first move after a down. It makes OnBeginDrag fire once per press and decides
    /// whether up also sends OnEndDrag. Only Down resets it.
    /// </summary>
    static bool _dragging;

    static void Main()
    {
        Engine.Load(Path.Combine(AppContext.BaseDirectory, "Inspector.json"));
        // Runs 60 frames before printing ready, so anything driving the program can wait for that
        // line before sending commands.
        Wait(1);
        Console.WriteLine("ready");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Spaces and tabs both split arguments and repeated ones are dropped, so an object
            // path cannot contain a space.
            var args = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0) continue;
            if (args[0] == "quit") break;
            // A failing command, such as one with a bad number, prints one error line, and the
            // loop goes on with the next line.
            try
            {
                Run(args);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Run(string[] args)
    {
        // The key joins the command with its argument count. "wait 1 2" becomes "wait/2" and gets
        // the usage line instead of running with a stray argument.
        switch (args[0] + "/" + (args.Length - 1))
        {
            case "wait/1":
                Wait(Number(args[1]));
                break;
            case "click/1":
                Click(args[1]);
                break;
            case "down/3":
                Down(args[1], Number(args[2]), Number(args[3]));
                break;
            case "move/2":
                Move(Number(args[1]), Number(args[2]));
                break;
            case "up/0":
                Up();
                break;
            case "hit/1":
                Hit(args[1]);
                break;
            case "focus/1":
                if (args[1] != "on" && args[1] != "off") throw new ArgumentException("focus takes on or off");
                // The scene is copied first, so objects that a handler adds or removes do not
                // disturb the loop.
                foreach (var go in Engine.Scene().ToArray()) go.SendMessage("OnApplicationFocus", args[1] == "on");
                break;
            case "show/0":
                Show();
                break;
            case "prefs/0":
                foreach (var pair in PlayerPrefs.All()) Console.WriteLine(pair.Key + " = " + pair.Value);
                break;
            default:
                Console.WriteLine("unknown command: " + string.Join(" ", args) + " (wait S, click PATH, down PATH X Y, move X Y, up, hit NAME, focus on|off, show, prefs, quit)");
                break;
        }
    }

    static float Number(string text)
    {
        float value;
        // Accepts invariant-culture text such as "1.5" or "-2e3". NaN and infinity parse with
        // these styles but are rejected here.
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || float.IsNaN(value) || float.IsInfinity(value))
            throw new ArgumentException("bad number: " + text);
        return value;
    }

    static void Wait(float seconds)
    {
        if (seconds < 0) throw new ArgumentException("bad number: " + seconds);
        // Seconds become frames at 60 a second, rounded. For example, 0.5 gives 30 frames, and
        // 0.005 gives 0.3, which rounds to 0 frames, so nothing runs.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame();
    }

    /// <summary>GameObject.Find rules for the first name, then the children by name; nothing is made.</summary>
    static GameObject Lookup(string path)
    {
        var parts = path.Split('/');
        // The first name can match an active object at any depth. When several match, the
        // shallowest wins, judged by the slashes in its full path. OrderBy is stable, so ties keep
        // scene order.
        var go = Engine.Scene().Where(g => g.activeInHierarchy && g.name == parts[0]).OrderBy(g => PathOf(g.transform).Count(c => c == '/')).FirstOrDefault();
        for (int i = 1; go != null && i < parts.Length; i++)
        {
            Transform next = null;
            // Later parts take the first child of that name, active or not. The check after the
            // loop rejects an inactive result. A part with no matching child ends in null.
            for (int c = 0; c < go.transform.childCount && next == null; c++)
                if (go.transform.GetChild(c).name == parts[i]) next = go.transform.GetChild(c);
            go = next == null ? null : next.gameObject;
        }
        return go != null && go.activeInHierarchy ? go : null;
    }

    static string PathOf(Transform t)
    {
        // Builds the full path from the root, for example Canvas/Menu/Play. Lookup uses its depth,
        // and the output lines print it.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void Click(string path)
    {
        var go = Lookup(path);
        // Only an enabled Button counts. The click carries the current mouse position, which only
        // down and move change.
        var button = go == null ? null : go.GetComponents<Button>().FirstOrDefault(b => b.enabled);
        if (button == null)
        {
            Console.WriteLine("no active button at " + path);
            return;
        }
        button.OnPointerClick(new PointerEventData { position = Input.mousePosition });
    }

    static void Down(string path, float x, float y)
    {
        var go = Lookup(path);
        if (go == null)
        {
            Console.WriteLine("no active object at " + path);
            return;
        }
        // A second down first releases the held object, so it still gets its up and, if it was
        // dragged, its end-drag events.
        if (_pressed != null) Up();
        // The position is set before the press, so handlers see the new point, and the first move
        // measures its delta from here.
        Input.mousePosition = new Vector3(x, y, 0);
        _pressed = go;
        _dragging = false;
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(Pointer(Vector2.zero));
    }

    static void Move(float x, float y)
    {
        if (_pressed == null)
        {
            Console.WriteLine("nothing is touched: down first");
            return;
        }
        // The delta is taken from the previous position, with z dropped. Down at (100, 200)
        // followed by move 130 200 gives (30, 0).
        Vector2 delta = new Vector2(x, y) - (Vector2)Input.mousePosition;
        Input.mousePosition = new Vector3(x, y, 0);
        // There is no drag threshold: the first move begins the drag, and OnBeginDrag gets the
        // same delta as the first OnDrag.
        if (!_dragging)
        {
            _dragging = true;
            foreach (var h in _pressed.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(Pointer(delta));
        }
        foreach (var h in _pressed.GetComponents<IDragHandler>()) h.OnDrag(Pointer(delta));
    }

    static void Up()
    {
        if (_pressed == null)
        {
            Console.WriteLine("nothing is touched");
            return;
        }
        var go = _pressed;
        // Cleared before the handlers run, so a handler that throws still leaves nothing pressed.
        _pressed = null;
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(Pointer(Vector2.zero));
        // Pointer up always comes before end drag. End drag is sent only when a move followed the
        // down.
        if (_dragging)
            foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(Pointer(Vector2.zero));
    }

    static PointerEventData Pointer(Vector2 delta)
    {
        return new PointerEventData { position = Input.mousePosition, delta = delta };
    }

    /// <summary>Stands in for physics: the player's trigger touches the first active map object named so.</summary>
    static void Hit(string name)
    {
        // The first active object carrying a _PlayerTrigger supplies its first Collider2D. With
        // none, or with it disabled, nothing is hit.
        var trigger = Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<_PlayerTrigger>()).FirstOrDefault();
        var collider = trigger == null ? null : trigger.gameObject.GetComponents<Collider2D>().FirstOrDefault();
        if (collider == null || !collider.enabled)
        {
            Console.WriteLine("the player's trigger is off");
            return;
        }
        // The name is matched as a substring, so "Coin" matches "Coin (3)". An object with no
        // Collider2D passes the All check.
        var target = Engine.Scene().FirstOrDefault(g => g.activeInHierarchy && g.name.Contains(name) && InMap(g.transform)
            && g.GetComponents<Collider2D>().All(c => c.enabled));
        if (target == null)
        {
            Console.WriteLine("nothing to hit named " + name);
            return;
        }
        Console.WriteLine("hit " + PathOf(target.transform));
        // Both sides get OnTriggerEnter2D: first the target with the player's collider, then the
        // player with the target's first collider, which the target may lack.
        target.SendMessage("OnTriggerEnter2D", collider);
        trigger.gameObject.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
    }

    static bool InMap(Transform t)
    {
        // Starts at the parent, so an object named Maps is not itself in the map. An ancestor at
        // any depth qualifies.
        for (t = t.parent; t != null; t = t.parent)
            if (t.name == "Maps") return true;
        return false;
    }

    static void Show()
    {
        // One snapshot of the active objects feeds three passes: texts, then UI images, then
        // sprites with their world position.
        var active = Engine.Scene().Where(g => g.activeInHierarchy).ToArray();
        foreach (var go in active)
            foreach (var text in go.GetComponents<Text>())
                if (text.enabled && text.text != "") Console.WriteLine(PathOf(go.transform) + ": " + text.text.Replace("\n", "\\n"));
        foreach (var go in active)
            foreach (var image in go.GetComponents<Image>())
                if (image.enabled && image.sprite != null) Console.WriteLine(PathOf(go.transform) + ": [" + image.sprite.name + "]");
        foreach (var go in active)
            foreach (var sprite in go.GetComponents<SpriteRenderer>())
                if (sprite.sprite != null) Console.WriteLine(PathOf(go.transform) + ": [" + sprite.sprite.name + "] "
                    + go.transform.position.x.ToString("F2", CultureInfo.InvariantCulture) + " " + go.transform.position.y.ToString("F2", CultureInfo.InvariantCulture));
        // Every public Material field of _Config is read from _Config._Instance and printed with
        // its name, its color and each entry of its values.
        foreach (var field in typeof(_Config).GetFields().Where(f => f.FieldType == typeof(Material)))
        {
            var material = (Material)field.GetValue(_Config._Instance);
            Console.WriteLine("material " + material.name + ": " + material.color + string.Concat(material.values.Select(v => ", " + v.Key + " " + v.Value)));
        }
    }
}
