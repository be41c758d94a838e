/*
 * Three selection states: nothing chosen, a build card chosen, or an action card chosen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    enum Step2State
    {
        Idle = 0,
        BuildCardChosen,
        ActionCardChosen,
    }
}
