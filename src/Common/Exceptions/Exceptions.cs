// Espacio de nombres que RepositorioUbicacion importa sin usar ninguno de sus tipos
namespace Common.Exceptions
{
}
