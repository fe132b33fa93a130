/*
 * Holds one filter option's name, integer type and checked state.
 */
namespace AldaLin.Models
{
    public class FilterType
    {
        public string FilterName { get; set; }
        public int type { get; set; }
        public bool IsChecked { get; set; }
    }
}
