/*
 * Registers four debug console commands. Each rebuilds its arguments into one space-separated
 * string, parses it as JSON and reads its type field. sendm and send forward the JSON to the
 * main-menu or game connection handler. jsonm and json feed it to the local request table as if
 * the server had sent it: jsonm replaces the stored entry and performs it, while json performs
 * Messages at once and queues any other response on the GameManager. Each command returns the
 * rebuilt string; sendm, json and send return an empty string instead when the manager they need
 * has no instance.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;

namespace Assets.Scripts.Console
{
    public class ConsoleCommands
    {
        public void RegisterCommands()
        {
            ConsoleCommandsRepository.Instance.RegisterCommand("sendm",
                (string[] args) =>
                {
                    // Only works while the main menu manager exists, because the JSON goes out
                    // through its connection handler.
                    if (UnitySingleton<MainMenuManager>.HasInstance() == false)
                    {
                        return string.Empty;
                    }
                    var message = string.Empty;
                    // Each argument gets a trailing space; for example, args "a" and "b" give "a b
                    // ".
                    foreach (var arg in args)
                    {
                        message += arg + " ";
                    }
                    string type = null;
                    var json = new JSONObject(message);
                    // The callback given to GetField sets type to null; sendm reads type but does
                    // not use it.
                    json.GetField(ref type, "type", (string s) => { type = null; });

                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendJson(json);

                    return message;
                });

            ConsoleCommandsRepository.Instance.RegisterCommand("jsonm",
                (string[] args) =>
                {
                    var message = string.Empty;
                    foreach (var arg in args)
                    {
                        message += arg + " ";
                    }
                    string type = null;
                    var json = new JSONObject(message);
                    json.GetField(ref type, "type", (string s) => { type = null; });
                    // The existing entry for this type builds a new one from the JSON with Create,
                    // and the new one replaces it in the table before being performed.
                    var temp = GlobalManager.Instance.Requests[type].Create(json, false);
                    GlobalManager.Instance.Requests[type] = temp;
                    temp.Perfom();

                    return message;
                });

            ConsoleCommandsRepository.Instance.RegisterCommand("json",
                (string[] args) =>
                {
                    // Needs a running GameManager, because non-Messages responses are queued on
                    // it.
                    if (NoSingleton<GameManager>.HasInstance() == false)
                    {
                        return string.Empty;
                    }
                    var message = string.Empty;
                    foreach (var arg in args)
                    {
                        message += arg + " ";
                    }
                    string type = null;
                    var json = new JSONObject(message);
                    json.GetField(ref type, "type", (string s) => { type = null; });
                    // Init turns the JSON into a response; Messages responses run immediately, and
                    // others wait in the game's message queue.
                    var response = GlobalManager.Instance.Requests[type].Init(json);
                    if (response is Game.Data.Messages)
                    {
                        response.Perfom();
                    }
                    else
                    {
                        NoSingleton<GameManager>.Instance.EnqueueMessage(response);
                    }
                    UnityEngine.Debug.Log(message);

                    return message;
                });

            ConsoleCommandsRepository.Instance.RegisterCommand("send",
                (string[] args) =>
                {
                    // Needs a running GameManager, because the JSON is sent through its connection
                    // handler.
                    if (NoSingleton<GameManager>.HasInstance() == false)
                    {
                        return string.Empty;
                    }
                    var message = string.Empty;
                    foreach (var arg in args)
                    {
                        message += arg + " ";
                    }
                    string type = null;
                    var json = new JSONObject(message);
                    json.GetField(ref type, "type", (string s) => { type = null; });

                    NoSingleton<GameManager>.Instance.ConnectionHandler.SendJson(json);

                    return message;
                });
        }
    }
}
