// Espacio de nombres que RepositorioExtension importa sin usar ninguno de sus tipos
namespace DataAccess.DataBase.Implementations
{
}
