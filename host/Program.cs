// Does Unity's part: sets the device from the options (--width N --height N --language English|Korean
// --platform Android|IPhonePlayer), builds the scene, runs frames at 60 per second and reads one
// command a line: a public method of BakingCatManager with an optional argument, tap, back,
// focus true|false, wait SECONDS or quit. After each it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Options are read as name/value pairs with leading dashes stripped, so "--width 720" sets
// "width"; a repeated name keeps its last value, and a trailing name with no value is ignored.
var options = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
Screen.width = int.Parse(options.GetValueOrDefault("width", "1080"));
Screen.height = int.Parse(options.GetValueOrDefault("height", "1920"));
Application.systemLanguage = Enum.Parse<SystemLanguage>(options.GetValueOrDefault("language", "English"));
Application.platform = Enum.Parse<RuntimePlatform>(options.GetValueOrDefault("platform", "Android"));

var scene = Scene.Build();
bool quit = false;
// Setting the flag stops both the frame loop and the command loop, so no further lines are read
// after a quit.
Application.quitting += () => quit = true;
EngineLoop.Frame();
Console.WriteLine(Status(scene));
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // Each command is followed by one frame, so a press from tap or back is seen by that frame's
    // Update calls.
    int frames = 1;
    try
    {
        switch (words[0])
        {
            case "quit": return;
            case "tap": Input.Press(KeyCode.Mouse0); break;
            case "back": Input.Press(KeyCode.Escape); break;
            case "focus": EngineLoop.Broadcast("OnApplicationFocus", bool.Parse(words[1])); break;
            // For example, "wait 0.5" rounds 0.5 × 60 to 30 frames, and "wait 0" runs none.
            case "wait": frames = (int)Math.Round(double.Parse(words[1]) * 60); break;
            default:
                // GetMethod finds public methods only, and an overloaded name throws, which the
                // catch below reports like any other error.
                var method = typeof(BakingCatManager).GetMethod(words[0]);
                if (method == null || method.IsStatic) throw new ArgumentException("unknown command " + words[0]);
                var parameters = method.GetParameters();
                // Only the first parameter is filled, from words[1] converted to its type (for
                // example "3" to int); a missing argument throws and is reported as an error.
                method.Invoke(scene.gm, parameters.Length == 0 ? null : new[] { Convert.ChangeType(words[1], parameters[0].ParameterType) });
                break;
        }
        for (int i = 0; i < frames && !quit; i++) EngineLoop.Frame();
    }
    catch (Exception e)
    {
        // Invoke wraps the called method's exception, so the inner message is the one printed.
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
    // The status is printed after every non-empty line, including one that failed.
    Console.WriteLine(Status(scene));
}

// 보이는 패널과 팝업, 그 안의 글씨, 점수, 최고 점수, 코인; 플레이 중이면 고양이와 다음 빵
static string Status(Scene s)
{
    // Every public GameObject field of the manager counts as a panel or popup, and the main camera
    // object is left out.
    var fields = typeof(BakingCatManager).GetFields();
    var shown = fields.Where(f => f.FieldType == typeof(GameObject)).Select(f => (GameObject)f.GetValue(s.gm))
        .Where(o => o.activeInHierarchy && o != s.gm.mainCamObj).Select(o => o.name);
    var texts = fields.Where(f => f.FieldType == typeof(Text)).Select(f => (Text)f.GetValue(s.gm))
        .Where(t => t.transform.parent != null && t.gameObject.activeInHierarchy).Select(t => t.gameObject.name + " \"" + t.text.Replace("\n", "\\n") + "\"");
    var status = "[" + string.Join(" ", shown) + "]" + string.Concat(texts.Select(t => " " + t)) + (s.purrfect.gameObject.activeSelf ? " " + s.purrfect.GetComponent<Text>().text : "") +
        (s.gm.achievePanel.activeSelf ? " achievePanel scale " + s.gm.achievePanel.transform.localScale.x.ToString("F2") : "") +
        (s.gm.selectPanel.activeSelf ? "\ncats " + Marks(s.gm.catContents, 3) + ", accessories " + Marks(s.gm.accContents, 2) + " (* chosen, o open, - locked)" : "") +
        "\nscore " + s.cat.score + ", best " + s.saveLoad.bestscore + ", coins " + s.saveLoad.coin + ", camera " + Camera.main.orthographicSize.ToString("F2");
    var cat = s.cat.transform.position;
    // The next bread is the one with the smallest x that is not yet behind the cat.
    var next = s.breads.breads.Where(b => b.position.x >= cat.x).OrderBy(b => b.position.x).FirstOrDefault();
    if (s.cat.playing && next != null)
        status += $", cat height {cat.y:F1}, next bread in {next.position.x - cat.x:F1} with its gap at {next.position.y:F1}";
    return status;
}

// 목록의 표시: 선택됨, 열림, 잠김
static string Marks(Transform list, int lockChild) => string.Concat(Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i))
    .Select(e => e.GetChild(lockChild).gameObject.activeSelf ? '-' : e.GetChild(1).gameObject.activeSelf ? '*' : 'o'));
