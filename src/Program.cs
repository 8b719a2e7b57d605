/*
 * Starts the game, passing the first command-line argument as a level path.
 */
namespace SelvaLix
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1(args.Length > 0 ? args[0] : null))
            {
                game.Run();
            }
        }
    }
}
