/*
 * Holds a character's dialog options, each with a response text and a UnityEvent callback.
 */
using UnityEngine;
using System;

public class Talker : MonoBehaviour {
    public string name;
    public DialogChoice[] choices;

    /// <summary>
    /// Matches option exactly and case-sensitively; the first match wins, and null means none
    /// matched.
    /// </summary>
    public DialogChoice GetChoice(string input)
    {
        foreach (var choice in choices) {
            if (choice.option == input)
                return choice;
        }
        return null;
    }

    [Serializable]
    public class DialogChoice
    {
        public string option;
        [TextArea(3, 3)]
        public string response;
        public UnityEngine.Events.UnityEvent callback;
    }
}
