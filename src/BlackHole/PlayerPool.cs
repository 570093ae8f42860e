using System.Collections.Generic;
using System.Linq;

namespace BlackHole
{
    /// <summary>
    /// The holes of the current round.
    /// </summary>
    public class PlayerPool
    {
        static List<BasePlayer> Players = new List<BasePlayer>();

        public static void Add(BasePlayer player)
        {
            Players.Add(player);
        }

        public static void Clear()
        {
            Players.Clear();
        }

        /// <summary>
        /// A new list, best score first; holes with equal scores keep the order they joined in.
        /// </summary>
        public static List<BasePlayer> GetPlayers()
        {
            return Players.OrderByDescending(p => p.Score).ToList();
        }
    }
}
