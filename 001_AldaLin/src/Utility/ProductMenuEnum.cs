/*
 * Product menu sections, numbered from zero in declaration order.
 */
namespace AldaLin.Utility
{
    public enum ProductMenuEnum
    {
        Products,
        PointOfInterest,
        Favourites,
        Recommended
    }
}
