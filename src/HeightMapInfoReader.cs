/*
 * Deserializes a height map from content: scale, width, height, then width × height floats, all
 * given to HeightMapInfo.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace AvatarWrapper
{
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        protected override HeightMapInfo Read(ContentReader input, HeightMapInfo existingInstance)
        {
            float Scale = input.ReadSingle();
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            float[,] data = new float[width, height];

            // The second index varies fastest: with width 2 and height 3 the floats fill
            // [0,0],[0,1],[0,2],[1,0] and so on.
            for (int z = 0; z < width; z++)
            {
                for (int x = 0; x < height; x++)
                {
                    data[z, x] = input.ReadSingle();
                }
            }

            return new HeightMapInfo(data, Scale);
        }
    }
}
