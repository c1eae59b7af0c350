// Namespace of the report classes of Common; RepositorioNomina imports it and uses none of them.
namespace Common.Reportes
{
}
