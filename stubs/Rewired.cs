// Stand-in for Rewired (input manager): player 0 reads its actions from UnityEngine.Input keys.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public class PlayerHelper { readonly Player player = new Player(); public Player GetPlayer(int playerId) => player; }
    }

    public class Player
    {
        // The action map: Grab is E, Interact is the right mouse button.
        static readonly Dictionary<string, KeyCode> actions = new Dictionary<string, KeyCode> { { "Grab", KeyCode.E }, { "Interact", KeyCode.Mouse1 } };
        public bool GetButtonDown(string actionName) => Input.GetKeyDown(actions[actionName]);
        public bool GetButtonUp(string actionName) => Input.GetKeyUp(actions[actionName]);
    }
}
