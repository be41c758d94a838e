/*
 * Runs a round as a repeating cycle of four steps, Step1 to Step4, once Start is called. On each
 * Update the current step either updates or, once it reports IsEnd, hands over to the next step
 * and clears that step's IsEnd so it runs. Step4 leads back to Step1, and nothing happens in the
 * Ready state. Draw draws only the current step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    class GameFlow
    {
        /// <summary>
        /// Ready holds only until Start is called, and the cycle never returns to it.
        /// </summary>
        public enum GameFlowState
        {
            State_Ready = 0,
            State_Step1,
            State_Step2,
            State_Step3,
            State_Step4
        }

        public MainGame parentGame;
        public GameFlowState nStatus;
        Step1 step1;
        Step2 step2;
        Step3 step3;
        Step4 step4;

        public bool IsEnd
        {
            get { return bEnd; }
        }
        /// <summary>
        /// bEnd starts true, and in this class only Start writes it, setting it to false.
        /// </summary>
        bool bEnd = true;

        public GameFlow(MainGame parentGame)
        {
            this.parentGame = parentGame;
            nStatus = GameFlowState.State_Ready;
            step1 = new Step1(this);
            step2 = new Step2(this);
            step3 = new Step3(this);
            step4 = new Step4(this);
        }

        public void Update(GameTime gameTime)
        {
            if (GameFlowState.State_Ready == nStatus)
            {
            }
            else if (GameFlowState.State_Step1 == nStatus)
            {
                // The switch happens on the Update after the step ends, so the next step first
                // updates one frame later.
                if (step1.IsEnd)
                {
                    nStatus = GameFlowState.State_Step2;
                    // IsEnd is cleared here because a step that ended in an earlier round would
                    // otherwise be skipped at once.
                    step2.IsEnd = false;
                }
                else
                {
                    step1.Update(gameTime);
                }
            }
            else if (GameFlowState.State_Step2 == nStatus)
            {
                if (step2.IsEnd)
                {
                    nStatus = GameFlowState.State_Step3;
                    step3.IsEnd = false;
                }
                else
                {
                    step2.Update(gameTime);
                }
            }
            else if (GameFlowState.State_Step3 == nStatus)
            {
                if (step3.IsEnd)
                {
                    nStatus = GameFlowState.State_Step4;
                    step4.IsEnd = false;


                }
                else
                {
                    step3.Update(gameTime);
                }
            }
            else if (GameFlowState.State_Step4 == nStatus)
            {


                if (step4.IsEnd)
                {
                    // When Step4 ends the cycle wraps to Step1, so the rounds repeat with no end
                    // state.
                    nStatus = GameFlowState.State_Step1;
                    step1.IsEnd = false;


                }
                else
                {
                    step4.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw follows the same branches as Update, so only the current step is drawn.
            if (GameFlowState.State_Ready == nStatus)
            {
            }
            else if (GameFlowState.State_Step1 == nStatus)
            {
                step1.Draw(gameTime, spriteBatch);
            }
            else if (GameFlowState.State_Step2 == nStatus)
            {
                step2.Draw(gameTime, spriteBatch);
            }
            else if (GameFlowState.State_Step3 == nStatus)
            {
                step3.Draw(gameTime, spriteBatch);


            }
            else if (GameFlowState.State_Step4 == nStatus)
            {
                step4.Draw(gameTime, spriteBatch);
            }
        }

        /// <summary>
        /// Update does nothing until Start is called. Start also clears Step1's IsEnd, so a Step1
        /// that already ended runs again.
        /// </summary>
        public void Start()
        {
            bEnd = false;
            nStatus = GameFlowState.State_Step1;
            step1.IsEnd = false;
        }

    }
}
