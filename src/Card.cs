/*
 * A drawable card with a texture, a screen position and a build Attribute, plus a fixed 41-byte
 * serialization. GetBytes and SetBytes write and read the attribute block, then height, width,
 * position X and Y, cardID, moneyCard, desLandID and one cardType byte, in that order; Length
 * gives the total. SetBytes also picks the texture from GlobalInfo.texture_card by the type byte,
 * so card type values index that array. isInDistrict is a point-in-rectangle test.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class Card
    {
        Attribute buildCardAttribute = new Attribute();
        /// <summary>
        /// GetBytes and SetBytes go through the field, so replacing this object changes which
        /// Attribute they use.
        /// </summary>
        public Attribute BuildCardAttribute
        {
            get { return buildCardAttribute; }
            set { buildCardAttribute = value; }
        }

        Animation animation;
        AnimationPlayer sprite;
        public int height;
        public int width;
        /// <summary>
        /// This is a public field, not a property, so callers such as DistributeCard can set
        /// position.X and position.Y in place.
        /// </summary>
        public Vector2 position;
        private Texture2D texture;

        public CardType cardType;
        public int cardID;

        public Card(Texture2D texture, CardType cardType,int cardID)
        {
            position = Vector2.Zero;
            this.cardType =  cardType;
            this.texture = texture;
            height = texture.Height;
            width = texture.Width;
            this.cardID = cardID;
            animation = new Animation(texture, 0.1f, true);

            
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws the full texture at position with no scaling or tint; the animation plays no
            // part here.
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
        }

        public void Update(GameTime gameTime)
        {
            sprite.PlayAnimation(animation);
        }

        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
            animation.Texture = texture;
        }

        /// <summary>
        /// Strict comparisons exclude the edges. A card 100 wide at X 200 hits for X between 200
        /// and 300, but not at 200 or 300 exactly.
        /// </summary>
        public bool isInDistrict(Vector2 point)
        {
            if (point.X < position.X + width && point.X > position.X && point.Y < position.Y + height && point.Y > position.Y)
            {
                return true;
            }
            else
                return false;

        }
        public int moneyCard;
	    public int desLandID;

        /// <summary>
        /// The size comes from Length(); after seven 4-byte fields the index is 40, where the
        /// one-byte card type lands.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] buffer = new byte[Length()];
            int index = 0;

            Byte[] nextbytes = buildCardAttribute.GetBytes();
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(height);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(width);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            // Position coordinates are floats, written as 4 bytes each and read back with
            // ToSingle.
            nextbytes = BitConverter.GetBytes(position.X);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(position.Y);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(cardID);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(moneyCard);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            nextbytes = BitConverter.GetBytes(desLandID);
            Array.Copy(nextbytes, 0, buffer, index, nextbytes.Length);
            index += nextbytes.Length;

            buffer[index] =  (byte)cardType;

            return buffer;
        }

        public void SetBytes(byte[] bytes, int startIndex)
        {
            buildCardAttribute.SetBytes(bytes, startIndex);
            startIndex += Attribute.Length();
            height = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            width = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            position.X = BitConverter.ToSingle(bytes, startIndex);
            startIndex += 4;
            position.Y = BitConverter.ToSingle(bytes, startIndex);
            startIndex += 4;
            cardID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            moneyCard = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            desLandID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += 4;
            // The type byte both sets cardType and indexes the card texture array, so it must hold
            // a valid type. Only texture changes; animation keeps its earlier texture.
            cardType = (CardType)bytes[startIndex];
            texture = GlobalInfo.texture_card[bytes[startIndex]];
        }

        public static int Length()
        {
            // 12 attribute bytes, 5 ints, 2 floats and 1 type byte: 12 + 20 + 8 + 1 = 41.
            return Attribute.Length() + 4 * 5 + 1 * 4*2 + 1;
        }
    }
}
