/*
 * Holds the product group image size setting and two preset sizes that compare by value.
 */
namespace DalleRio.Application.Menu.Composition;

public class ImageOptions
{
    public ImageSizeOptions? ProductGroupImageOptions { get; set; }

    public static readonly ImageSizeOptions SquareProductGroupImage = new ImageSizeOptions()
    {
        AspectRatio = 1.0, // 1:1
        Height = 500
    };

    /// <summary>
    /// At a height of 300, this ratio gives a width of 3.716666666666667 × 300 = 1115.
    /// </summary>
    public static readonly ImageSizeOptions WideProductGroupImage = new ImageSizeOptions()
    {
        AspectRatio = 3.716666666666667,
        Height = 300
    };

    public class ImageSizeOptions : IEquatable<ImageSizeOptions>
    {
        public double AspectRatio { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// Two sizes are equal when both the aspect ratio and the height match exactly, and a null
        /// argument is never equal.
        /// </summary>
        public bool Equals(ImageSizeOptions? other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return AspectRatio.Equals(other.AspectRatio) && Height.Equals(other.Height);
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as ImageSizeOptions);
        }

        /// <summary>
        /// Uses the same two fields as Equals, so equal sizes hash alike. Because * binds tighter
        /// than ^, the aspect hash is multiplied by 397 before Height is XORed in.
        /// </summary>
        public override int GetHashCode()
        {
            return AspectRatio.GetHashCode() * 397 ^ Height;
        }
    }
}
