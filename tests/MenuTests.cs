/*
 * Drives the menu and name entry of a real Game1 by reflection: private fields are read by name,
 * button handlers are called directly, and typed characters are raised on the window before a
 * frame runs. Each test gives the new Game1 one frame before acting. Tests run one at a time
 * because they share GlobalInfo's statics, TcpServer.instance and network ports.
 */
using System;
using System.Reflection;
using GameDemo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameDemo.Tests
{
    public class MenuTests
    {
        internal static object Field(object obj, string name)
        {
            // Looks only at the runtime type's own non-public instance fields; an unknown name
            // gives a null FieldInfo and so a NullReferenceException.
            return obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        static void Type(Game game, string text)
        {
            // GameWindow's non-public OnTextInput raises the TextInput event, so
            // WindowInputCapturer records each character as if it were typed; the frame after the
            // loop lets the game read them.
            MethodInfo onTextInput = typeof(GameWindow).GetMethod("OnTextInput", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (char c in text)
                onTextInput.Invoke(game.Window, new object[] { new TextInputEventArgs(c, Keys.None) });
            game.RunOneFrame();
        }

        internal static void Click(object owner, string button)
        {
            MyButton btn = (MyButton)Field(owner, button);
            // Calls the handler at once with no event arguments, so the mouse position and state
            // play no part.
            btn.OnClick(btn, null);
        }

        [Fact]
        public void HelpAndSettingsScreensGoBackToTheMenu()
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();
                // Marks the name as entered, as Enter in the name box does in the last test.
                GlobalInfo.bCreatePlayer = true;
                object login = Field(game, "login");
                Click(login, "helpBtn");
                game.RunOneFrame();
                Assert.True((bool)Field(login, "bhelp"));
                Assert.False((bool)Field(login, "isInMainManu"));
                Click(login, "returnBtn");
                Assert.True((bool)Field(login, "isInMainManu"));

                Click(login, "settingBtn");
                game.RunOneFrame();
                Assert.True((bool)Field(login, "bsettings"));
                Assert.False((bool)Field(login, "isInMainManu"));
                Click(login, "OKBtn");
                Assert.False((bool)Field(login, "bsettings"));
                Assert.True((bool)Field(login, "isInMainManu"));
            }
        }

        [Fact]
        public void ExitEndsTheGameWhileHosting()
        {
            Environment.SetEnvironmentVariable("GAMEDEMO_BROADCAST_ADDRESS", "127.0.0.1");
            // Cleared so getInstance builds a new server instead of returning one an earlier test
            // closed.
            TcpServer.instance = null;
            using (Game1 game = new Game1())
            {
                bool exiting = false;
                game.Exiting += delegate { exiting = true; };
                game.RunOneFrame();
                GlobalInfo.bCreatePlayer = true;
                object login = Field(game, "login");
                Click(login, "newServerBtn");
                Assert.NotNull(GlobalInfo.client);
                Click(login, "exitBtn");
                game.RunOneFrame();
                Assert.True(exiting);
            }
            // TcpListener.Pending throws InvalidOperationException on a stopped listener, so this
            // shows the host's listener was stopped by the time the game was disposed.
            Assert.Throws<InvalidOperationException>(() => GlobalInfo.server.listener.Pending());
        }

        [Fact]
        public void TypedNameIsEditedAndStoredOnEnter()
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();
                // Backspace on the empty box does nothing; later it removes the last character.
                Type(game, "\bBob\b\t!");
                Assert.False(GlobalInfo.bCreatePlayer);
                // The tab became four spaces: "Bo", four spaces, then "!".
                Assert.Equal("Bo    !", (string)Field(Field(game, "fontinput"), "showText"));

                Type(game, "\r");
                Assert.True(GlobalInfo.bCreatePlayer);
                Assert.Equal("Bo    !", GlobalInfo.player.name);
            }
        }
    }
}
