namespace Common.Listas
{
    /// <summary>
    /// Renglón de detalle_ingreso (RepositorioRetiro, que importa Common.Listas, lo nombra sin más miembros)
    /// </summary>
    public class DetalleIngreso
    {
    }
}
