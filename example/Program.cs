// The host's part: builds the scenes (Level), holds the keys that each input line names while it runs
// the frames, and prints one status line after each input line. See README.md for the input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Level.Register();
SceneManager.LoadScene(0);
Engine.Frame();
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    MenuScript menu = Engine.Find<MenuScript>().FirstOrDefault();
    if (words[0] == "Play") menu?.PlayGame();
    else if (words[0] == "Quit") menu?.QuitGame();
    else
    {
        foreach (string key in words.Skip(1)) Input.held.Add(Enum.Parse<KeyCode>(key));
        for (int i = int.Parse(words[0]); i > 0 && !Application.hasQuit; i--) Engine.Frame();
        Input.held.Clear();
    }
    Console.WriteLine(status());
}

static string status()
{
    string s = $"[frame {Engine.frame}] scene {SceneManager.GetActiveScene().buildIndex}";
    PlayerMovement player = Engine.Find<PlayerMovement>().FirstOrDefault();
    if (player == null) return s;
    Grabbable held = Engine.Find<Grabbable>().FirstOrDefault(g => g.holder == player);
    s += $", player at {player.transform.position} gravity {player.gravity}, holds {held?.gameObject.name ?? "nothing"}";
    s += $", reticule \"{GameObject.Find("ReticuleText").GetComponent<Text>().text}\"";
    foreach (Switch w in Engine.Find<Switch>()) s += $", {w.gameObject.name} {(w.isActive() ? "on" : "off")}";
    s += $", door {(Engine.Find<SwitchTarget>()[0].activated ? "open" : "closed")}";
    return s + $", zombie at {Engine.Find<Zombie>()[0].transform.position}";
}
