/*
 * Plain field holder for one entry: an ID, two strings and two integers.
 */
namespace BlackHole.Config
{
    public class ScoreData
    {
        public int ID;
        public string Name;
        public string Des;
        public int Score;
        public int Radius;
    }
}
