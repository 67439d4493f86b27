using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Steampunk.Tests
{
    // One Game1 for the whole run, started as Program starts it: the game keeps static instances,
    // and its graphics calls must stay on the thread that created it.
    internal static class GameFixture
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        private static Game1 _game;
        private static int _threadId;
        private static TimeSpan _total;

        public static Game1.GameStates StateAfterStart { get; private set; }

        public static Game1 Current
        {
            get
            {
                if (_game == null)
                {
                    _threadId = Environment.CurrentManagedThreadId;
                    _game = new Game1();
                    _game.RunOneFrame();
                    StateAfterStart = _game.CurrentState;
                }
                Assert.Equal(_threadId, Environment.CurrentManagedThreadId);
                return _game;
            }
        }

        public static GameTime Time(double seconds)
        {
            _total += TimeSpan.FromSeconds(seconds);
            return new GameTime(_total, TimeSpan.FromSeconds(seconds));
        }

        // Runs Game1.Update once with the given frame time, so timers can be driven exactly.
        public static void Step(double seconds) => Invoke(Current, "Update", Time(seconds));

        // Runs the handler that a click on that button reaches.
        public static void Click(string handler) => Invoke(Current, handler, null, EventArgs.Empty);

        // Holds down exactly these keys, as MonoGame's window events would.
        public static void Press(params Keys[] keys) => Invoke(typeof(Keyboard), "SetKeys", new List<Keys>(keys));

        // Moves or presses the mouse on the X display; SDL reads it once its events are pumped.
        public static void Xdotool(string command)
        {
            using var xdotool = Process.Start("xdotool", command);
            xdotool.WaitForExit();
            SDL_PumpEvents();
        }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern void SDL_PumpEvents();

        // A new fight, as the menu's Play button starts it, run for one frame.
        public static void Fight()
        {
            Press();
            Click("PlayButton_Click");
            Step(0.016);
        }

        public static object Invoke(object target, string method, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            return type.GetMethod(method, Members).Invoke(target is Type ? null : target, args);
        }

        public static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, Members).GetValue(target);
    }
}
