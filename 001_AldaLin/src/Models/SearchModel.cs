/*
 * Holds an empty search model and one recent search's name.
 */
namespace AldaLin.Models
{
    public class SearchModel
    {
        public SearchModel()
        {

        }
    }

    public class RecentSearchModel
    {
        public string searchName { get; set; }
    }
}
