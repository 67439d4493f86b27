/*
 * Creates the game, runs its loop, and disposes it when Run returns.
 */
#region Using Statements
using System;
#endregion

namespace Steampunk
{
  public static class Program
  {
    [STAThread]
    static void Main()
    {
      using (var game = new Game1())
        game.Run();
    }
  }
}
