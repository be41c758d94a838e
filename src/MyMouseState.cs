/*
 * Names the pressed and released states of the left and right mouse buttons, which Map compares
 * from frame to frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
  public enum MyMouseState
  {
      LeftButtonPressed = 0,
      LeftButtonReleased,
      RightButtonPressed,
      RightButtonReleased,
  }

}
