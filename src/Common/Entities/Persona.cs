namespace Common.Entities
{
    public class Persona
    {
        public long idPersona { get; set; }
    }
}
