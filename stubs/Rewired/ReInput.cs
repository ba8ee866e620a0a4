// Stand-in for the input plug-in's entry point (Rewired.ReInput): players whose actions the start program sets.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        static ReInput()
        {
            EngineLoop.FrameEnded += players.EndFrame;
            EngineLoop.ResetAll += players.Clear;
        }

        public class PlayerHelper
        {
            private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            /// <summary>
            /// Any id gets a Player, made on its first request; in Rewired the set of players comes
            /// from its configuration.
            /// </summary>
            public Player GetPlayer(int playerId)
            {
                Player player;
                if (!byId.TryGetValue(playerId, out player))
                {
                    player = new Player();
                    byId[playerId] = player;
                }
                return player;
            }

            internal void EndFrame()
            {
                foreach (Player player in byId.Values)
                {
                    player.EndFrame();
                }
            }

            internal void Clear()
            {
                byId.Clear();
            }
        }
    }
}
