/*
 * Groups a level's name with its puzzle and background counts; the constructor copies its
 * arguments unchanged.
 */
namespace SelvaLix
{
    public struct LevelType
    {
        public int NumOfPuzzles;
        public int NumOfBackgrounds;
        public string name;
        public LevelType(int puzzles, int bgs, string lvlname)
        {
            NumOfPuzzles = puzzles;
            NumOfBackgrounds = bgs;
            name = lvlname;
        }
    }
}
