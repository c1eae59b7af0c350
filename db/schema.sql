-- MariaDB schema of the data-access layer: the tables and stored procedures that the repositories' SQL uses.

-- usuario: RepositorioUsuario writes idUsuario/username/idEmpleado; UsuarioDao and DataAccess.Entities.Usuario
-- read the older names id/usuario/idPersona/fechaRegistro, kept as generated columns over the same values.
CREATE TABLE usuario (
  idUsuario BIGINT NOT NULL PRIMARY KEY,
  username VARCHAR(50) NOT NULL,
  password VARCHAR(100),
  intentos INT NOT NULL DEFAULT 0,
  estatus CHAR(2) NOT NULL DEFAULT '1', -- text: UsuarioDao reads it with GetString
  idEmpleado BIGINT,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  clavePersonal VARCHAR(50),
  atiende VARCHAR(100),
  id BIGINT AS (idUsuario) VIRTUAL,
  usuario VARCHAR(50) AS (username) VIRTUAL,
  idPersona BIGINT AS (idEmpleado) VIRTUAL,
  fechaRegistro DATETIME AS (fechaCreacion) VIRTUAL,
  UNIQUE KEY (username)
);
