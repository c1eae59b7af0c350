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

-- issue 3: company, branches, staff and configuration
CREATE TABLE empresa (
  idEmpresa BIGINT AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100)
);

CREATE TABLE catalogo_adquisicion (
  idCatalogoAdquisicion INT AUTO_INCREMENT PRIMARY KEY,
  codigo VARCHAR(20),
  descripcion VARCHAR(100),
  tipo VARCHAR(20),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE parametro_general (
  id INT AUTO_INCREMENT PRIMARY KEY,
  codigo VARCHAR(50),
  descripcion VARCHAR(200),
  estatus BOOLEAN NOT NULL DEFAULT 0 -- read back with bool.Parse
);

-- flags read with .ToString().Equals("1"): plain TINYINT, not TINYINT(1)/BOOLEAN
CREATE TABLE forma_pago (
  idFormaPago INT AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  cantidadMinima DECIMAL(12,2) NOT NULL DEFAULT 0,
  comision DECIMAL(12,2) NOT NULL DEFAULT 0,
  requiereReferencia TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE extension (
  idExtension BIGINT AUTO_INCREMENT PRIMARY KEY,
  nombre VARCHAR(100),
  extension VARCHAR(20),
  horaComidaSemana VARCHAR(20),
  horaComidaFin VARCHAR(20),
  aplicaHoraComida TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE auditoria (
  idAuditoria BIGINT AUTO_INCREMENT PRIMARY KEY,
  evento VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioAutorizacion VARCHAR(50),
  impresora VARCHAR(100),
  maquina VARCHAR(100)
);

CREATE TABLE errores (
  idError BIGINT AUTO_INCREMENT PRIMARY KEY,
  mensaje TEXT NOT NULL,
  idSucursal BIGINT,
  maquina VARCHAR(100),
  ambiente VARCHAR(50),
  fecha DATETIME
);
