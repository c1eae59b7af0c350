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

-- company, branches, staff and configuration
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

-- products and their catalogues
CREATE TABLE producto (
  idProducto BIGINT NOT NULL PRIMARY KEY,
  codigoInterno VARCHAR(50),
  codigoBarra VARCHAR(50),
  descripcion VARCHAR(255),
  descripcion2 VARCHAR(255),
  precioVenta DOUBLE NOT NULL DEFAULT 0,
  precioCompra DOUBLE NOT NULL DEFAULT 0,
  cantidadVenta DOUBLE NOT NULL DEFAULT 0,
  idLinea INT NOT NULL DEFAULT 0,
  idSublinea INT NOT NULL DEFAULT 0,
  idMarca INT NOT NULL DEFAULT 0,
  idProveedor BIGINT NOT NULL DEFAULT 0,
  reorden DOUBLE NOT NULL DEFAULT 0,
  existencia DOUBLE NOT NULL DEFAULT 0,
  idUbicacion BIGINT NOT NULL DEFAULT 0,
  productoReferencia BIGINT NOT NULL DEFAULT 0,
  codigoCompuesto VARCHAR(50),
  diasEntregaProveedor DOUBLE NOT NULL DEFAULT 0,
  diasSeguridad DOUBLE NOT NULL DEFAULT 0,
  cicloRevision DOUBLE NOT NULL DEFAULT 0,
  minimo DOUBLE NOT NULL DEFAULT 0,
  maximo DOUBLE NOT NULL DEFAULT 0,
  clasificacion VARCHAR(5),
  promedioVentaDiario DOUBLE NOT NULL DEFAULT 0,
  restriccionCompra DOUBLE NOT NULL DEFAULT 0,
  idUnidadCompra INT NOT NULL DEFAULT 0,
  idDisponibilidadProducto INT NOT NULL DEFAULT 0,
  idUnidadMedida INT NOT NULL DEFAULT 0,
  porcentajePrecio DOUBLE NOT NULL DEFAULT 0,
  disponibleEnSucursal INT NOT NULL DEFAULT 0,
  esPropio INT NOT NULL DEFAULT 0,
  esEstacionario INT NOT NULL DEFAULT 0,
  aplicaIva INT NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  codigoFiscal VARCHAR(20),
  idUnidad INT NOT NULL DEFAULT 0,
  objImpuesto VARCHAR(5),
  impuesto VARCHAR(5),
  tipoFactor VARCHAR(10),
  tasaCuota VARCHAR(20),
  peso DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE producto_sucursal (
  idProducto BIGINT NOT NULL,
  idSucursal BIGINT NOT NULL,
  reorden DOUBLE NOT NULL DEFAULT 0,
  existencia DOUBLE NOT NULL DEFAULT 0,
  idUbicacion BIGINT NOT NULL DEFAULT 0,
  clasificacion VARCHAR(5),
  estatus INT NOT NULL DEFAULT 1,
  fechaModificacion DATETIME,
  promedioVentaDiario DOUBLE NOT NULL DEFAULT 0,
  multiplo DOUBLE NOT NULL DEFAULT 0,
  capacidadMaxima DOUBLE NOT NULL DEFAULT 0,
  precioVenta DOUBLE NOT NULL DEFAULT 0, -- price of the branch, 0 = the product's
  PRIMARY KEY (idProducto, idSucursal)
);

CREATE TABLE linea (
  idLinea INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE sublinea (
  idSublinea INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE categoria (
  idCategoria INT NOT NULL PRIMARY KEY,
  descripcion VARCHAR(100),
  sueldoMinimo DECIMAL(12,2),
  sueldoMaximo DECIMAL(12,2)
);

CREATE TABLE unidad_medida (
  idUnidadMedida INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  claveUnidadMedida VARCHAR(10),
  nombre VARCHAR(100),
  descripcion VARCHAR(255),
  simbolo INT NOT NULL DEFAULT 0
);

CREATE TABLE unidad_compra (
  idUnidadCompra INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE disponibilidad_producto (
  idDisponibilidadProducto INT NOT NULL PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE puesto (
  idPuesto INT AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100)
);

CREATE TABLE configuracion_sucursal (
  idConfiguracionSucursal INT AUTO_INCREMENT PRIMARY KEY,
  codigo VARCHAR(50),
  descripcion VARCHAR(200),
  valor VARCHAR(500),
  idSucursal BIGINT
);

CREATE TABLE configuracion_impresoras (
  idConfiguracion INT AUTO_INCREMENT PRIMARY KEY,
  nombreImpresora VARCHAR(200),
  nombreEquipo VARCHAR(100),
  elementoImpresion VARCHAR(100),
  esTermica TINYINT NOT NULL DEFAULT 0,
  numeroCopias INT NOT NULL DEFAULT 1
);

CREATE TABLE dia_festivo (
  idDiaFestivo BIGINT PRIMARY KEY,
  fecha DATE,
  descripcion VARCHAR(200),
  estatus INT NOT NULL DEFAULT 1,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

-- preguntas de las encuestas (ConsultaEncuesta)
CREATE TABLE encuesta (
  idEncuesta BIGINT AUTO_INCREMENT PRIMARY KEY,
  consecutivo INT,
  pregunta VARCHAR(300),
  tipo INT,
  tipoRespuesta INT NOT NULL DEFAULT 1,
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE encuesta_elemento (
  idEncuestaElemento INT AUTO_INCREMENT PRIMARY KEY,
  tipoEncuesta INT,
  idElemento BIGINT,
  observaciones VARCHAR(500),
  nombreCliente VARCHAR(200),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  sucursal INT NOT NULL DEFAULT 0 -- número de la sucursal sin su prefijo (gráfica de encuestas)
);

CREATE TABLE respuesta_encuesta (
  idRespuestaEncuesta BIGINT AUTO_INCREMENT PRIMARY KEY,
  idPreguntaEncuesta BIGINT,
  idElemento BIGINT,
  respuesta VARCHAR(100),
  usuario VARCHAR(50),
  fecha DATETIME,
  tipo INT
);

-- payroll (nomina), concepts, savings (ahorro), loans (prestamo), holidays and sick leave
CREATE TABLE nomina (
  idNomina BIGINT NOT NULL PRIMARY KEY,
  semana VARCHAR(50),
  fechaInicio DATETIME,
  fechaFin DATETIME,
  idSucursal BIGINT,
  estatus INT NOT NULL DEFAULT 0,
  fechaBase DATETIME,
  identificador INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE concepto_nomina (
  idConceptoNomina INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  codigoConcepto VARCHAR(3) NOT NULL UNIQUE,
  descripcion VARCHAR(100),
  descuentoSemanal BOOLEAN NOT NULL DEFAULT 0,
  modo INT NOT NULL DEFAULT 0,
  esVacaciones BOOLEAN NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE usuario_concepto (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  usuario VARCHAR(50) NOT NULL,
  codigoConcepto VARCHAR(3) NOT NULL
);

CREATE TABLE nomina_movimiento (
  idMovimientoNomina BIGINT NOT NULL PRIMARY KEY,
  idNomina BIGINT NOT NULL,
  idEmpleado BIGINT NOT NULL,
  codigoConcepto VARCHAR(3),
  fechaMovimiento DATETIME,
  monto DECIMAL(14,2) NOT NULL DEFAULT 0,
  referencia VARCHAR(100),
  periodoSemanas INT NOT NULL DEFAULT 1,
  comentarios VARCHAR(500),
  codigoModelo VARCHAR(10),
  idModelo BIGINT NOT NULL DEFAULT 0,
  ventanaMovimientos BOOLEAN NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE ahorro (
  idAhorro BIGINT NOT NULL PRIMARY KEY,
  idEmpleado BIGINT NOT NULL,
  fechaInicio DATETIME,
  fechaUltimoMovimiento DATETIME,
  montoAhorro DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoAhorrado DECIMAL(14,2) NOT NULL DEFAULT 0,
  inicioOmision DATETIME,
  finOmision DATETIME,
  idSucursal BIGINT,
  autoriza VARCHAR(50),
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE detalle_ahorro (
  idDetalleAhorro BIGINT NOT NULL PRIMARY KEY,
  idAhorro BIGINT NOT NULL,
  montoInicial DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoAhorro DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoFinal DECIMAL(14,2) NOT NULL DEFAULT 0,
  idNomina BIGINT,
  idMovimientoNomina BIGINT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME
);

CREATE TABLE prestamo (
  idPrestamo BIGINT NOT NULL PRIMARY KEY,
  idEmpleado BIGINT NOT NULL,
  fechaPrestamo DATETIME,
  fechaInicio DATETIME,
  fechaFin DATETIME,
  monto DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoDescuento DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoRestante DECIMAL(14,2) NOT NULL DEFAULT 0,
  tipoDescuento INT NOT NULL DEFAULT 0,
  periodoSemanas INT NOT NULL DEFAULT 1,
  periodoActual INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  autoriza VARCHAR(50),
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 0,
  fechaTerminado DATETIME,
  usuarioTerminado VARCHAR(50),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE prestamo_movimientos (
  idMovimientoPrestamo BIGINT NOT NULL PRIMARY KEY,
  idPrestamo BIGINT NOT NULL,
  montoInicial DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoCobrar DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoFinal DECIMAL(14,2) NOT NULL DEFAULT 0,
  periodoInicial INT NOT NULL DEFAULT 0,
  periodoFinal INT NOT NULL DEFAULT 0,
  fechaInicial DATETIME,
  fechaFinal DATETIME,
  descripcion VARCHAR(200),
  estatus INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE vacaciones_incapacidad (
  idVacacionesIncapacidad BIGINT NOT NULL PRIMARY KEY,
  idEmpleado BIGINT NOT NULL,
  codigoConcepto VARCHAR(3),
  fechaSolicitud DATETIME,
  fechaPago DATETIME,
  fechaInicio DATETIME,
  fechaFin DATETIME,
  monto DECIMAL(14,2) NOT NULL DEFAULT 0,
  modo INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  autoriza VARCHAR(50),
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 0,
  fechaReincorporacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00', -- read before it is ever set: '0001' means none
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE empleado (
  idEmpleado BIGINT NOT NULL PRIMARY KEY,
  codigo VARCHAR(20),
  atiende VARCHAR(100),
  sueldo DECIMAL(14,2) NOT NULL DEFAULT 0,
  ajuste DECIMAL(14,2) NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1,
  idSucursal BIGINT,
  idPersona BIGINT,
  idPuesto INT,
  telefono VARCHAR(30),
  celular VARCHAR(30),
  idCategoria INT,
  idArea BIGINT,
  seguroSocial VARCHAR(20),
  fechaIngreso DATE,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  montoFalta DECIMAL(14,2) NOT NULL DEFAULT 0,
  montoFaltaJustificada DECIMAL(14,2) NOT NULL DEFAULT 0,
  nacionalidad VARCHAR(5),
  montoInfonavit DECIMAL(14,2) NOT NULL DEFAULT 0,
  procesarInfonavit BOOLEAN NOT NULL DEFAULT 0, -- read back with bool.Parse
  clavePersonal VARCHAR(50),
  realizaEntregas BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE sucursal (
  idSucursal BIGINT NOT NULL PRIMARY KEY,
  descripcion VARCHAR(100),
  telefono VARCHAR(30),
  propietario VARCHAR(150),
  correo VARCHAR(100),
  fax VARCHAR(30),
  rfc VARCHAR(20),
  cp VARCHAR(10),
  idEmpresa BIGINT,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  abreviatura VARCHAR(10),
  idEstado INT
);

-- CFDI invoices, invoicing catalogues (SAT), the invoice portal
CREATE TABLE cfdi_forma_pago (formaPago VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_metodo_pago (metodoPago VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_moneda (moneda VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_regimen_fiscal (regimenFiscal VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_uso (usoCfdi VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_tipo_comprobante (tipoDeComprobante VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_motivo_cancelacion (idMotivoCancelacion INT AUTO_INCREMENT PRIMARY KEY, claveMotivo VARCHAR(5), descripcion VARCHAR(200));
CREATE TABLE cfdi_exportacion (claveExportacion VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_objeto_impuesto (objetoImpuesto VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(200));
CREATE TABLE cfdi_unidad (idUnidad INT AUTO_INCREMENT PRIMARY KEY, unidad VARCHAR(100), clave VARCHAR(10));
CREATE TABLE cfdi_impuesto (claveImpuesto VARCHAR(5) PRIMARY KEY, descripcion VARCHAR(100));
CREATE TABLE cfdi_tipo_factor (tipoFactor VARCHAR(10) PRIMARY KEY);
CREATE TABLE cfdi_tasa_cuota (valor VARCHAR(20), impuesto VARCHAR(5), factor VARCHAR(10));
CREATE TABLE cfdi_codigo_postal (
  idCodigoPostal BIGINT PRIMARY KEY,
  codigoPostal VARCHAR(10),
  descripcion VARCHAR(200),
  estatus INT NOT NULL DEFAULT 1,
  claveColonia VARCHAR(10) NOT NULL DEFAULT ''
);

CREATE TABLE cfdi_emisor (
  idEmisor INT AUTO_INCREMENT PRIMARY KEY,
  idSucursal BIGINT,
  rfc VARCHAR(13),
  nombre VARCHAR(200),
  regimen VARCHAR(5),
  version VARCHAR(5),
  monedaDefault VARCHAR(5),
  lugarExpedicionCp VARCHAR(10),
  lugarExpedicion VARCHAR(200),
  serie VARCHAR(10),
  rutaComprobantes VARCHAR(300),
  rutaCsdCer VARCHAR(300),
  rutaCsdKey VARCHAR(300),
  clavePrivada VARCHAR(100),
  apiKey VARCHAR(200),
  urlServicio VARCHAR(300),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

-- folio consecutivo de CONTPAQi por sucursal, serie, empresa y concepto
CREATE TABLE contpaqi_folio (
  serie VARCHAR(10),
  folio INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  idEmpresaContpaq INT,
  codigoConcepto VARCHAR(20)
);

-- factura_portal: the elements sent to the invoice portal (the same table locally and on TipoConexion.DBOnline)
CREATE TABLE factura_portal (
  idFacturaPortal BIGINT PRIMARY KEY,
  codigoFacturacion VARCHAR(50),
  idDatosFiscales BIGINT,
  idSucursal BIGINT,
  serie VARCHAR(10),
  folio INT NOT NULL DEFAULT 0,
  total DECIMAL(14,2) NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 0,
  estatusElemento INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  idDocumento BIGINT NOT NULL DEFAULT 0,
  formaPago VARCHAR(5),
  regimenFiscal VARCHAR(5),
  usoCfdi VARCHAR(5),
  fechaElemento DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  tipoElemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL DEFAULT 0,
  contacto VARCHAR(200)
);

CREATE TABLE producto_contpaqi (
  idProductoContpaqi INT AUTO_INCREMENT PRIMARY KEY,
  idFacturaPortal BIGINT,
  idProducto BIGINT,
  codigoProducto VARCHAR(50),
  codigoUnidadBase VARCHAR(20),
  controlExistencia INT NOT NULL DEFAULT 0,
  tipoProducto INT NOT NULL DEFAULT 0,
  fechaAltaProducto DATETIME,
  codigoAlmacen VARCHAR(20),
  unidades DECIMAL(14,4) NOT NULL DEFAULT 0,
  precio DECIMAL(14,4) NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME
);

-- payments, settlements, cash withdrawals, red folios, rentals and orders

-- secuencia: the consecutives handed out by obtenerSecuencia(idFolio, idSucursal) and
-- obtenerSecuenciaRetiro(idFolio, idSucursal, usuario), one counter per folio, branch (and user)
CREATE TABLE secuencia (
  idFolio VARCHAR(20) NOT NULL,
  idSucursal BIGINT NOT NULL,
  usuario VARCHAR(50) NOT NULL DEFAULT '',
  consecutivo INT NOT NULL DEFAULT 0,
  PRIMARY KEY (idFolio, idSucursal, usuario)
);

DELIMITER //
CREATE FUNCTION obtenerSecuenciaRetiro(pIdFolio VARCHAR(20), pIdSucursal BIGINT, pUsuario VARCHAR(50)) RETURNS INT
MODIFIES SQL DATA
BEGIN
  INSERT INTO secuencia (idFolio, idSucursal, usuario, consecutivo) VALUES (pIdFolio, IFNULL(pIdSucursal, 0), IFNULL(pUsuario, ''), 1)
    ON DUPLICATE KEY UPDATE consecutivo = consecutivo + 1;
  RETURN (SELECT consecutivo FROM secuencia WHERE idFolio = pIdFolio AND idSucursal = IFNULL(pIdSucursal, 0) AND usuario = IFNULL(pUsuario, ''));
END//
CREATE FUNCTION obtenerSecuencia(pIdFolio VARCHAR(20), pIdSucursal BIGINT) RETURNS INT
MODIFIES SQL DATA
BEGIN
  RETURN obtenerSecuenciaRetiro(pIdFolio, pIdSucursal, '');
END//
DELIMITER ;

CREATE TABLE pago (
  idPago BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  elemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL,
  idFormaPago INT NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  fecha DATETIME,
  fechaElemento DATETIME,
  maquina VARCHAR(100),
  estatus INT NOT NULL DEFAULT 0,
  comision DOUBLE NOT NULL DEFAULT 0,
  cambio DOUBLE NOT NULL DEFAULT 0,
  referencia VARCHAR(255),
  usuarioReportar VARCHAR(50),
  usuario VARCHAR(50),
  consecutivoElemento INT NOT NULL DEFAULT 0,
  idSucursalElemento BIGINT NOT NULL DEFAULT 0,
  numeroViaje INT NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  KEY (idElemento)
);

CREATE TABLE pago_consolidado (
  idPagoConsolidado BIGINT NOT NULL,
  elemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL,
  monto DOUBLE NOT NULL DEFAULT 0,
  fecha DATETIME,
  fechaElemento DATE,
  estatus INT NOT NULL DEFAULT 0,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  tipoElemento INT NOT NULL DEFAULT 0,
  totalConsolidado DOUBLE NOT NULL DEFAULT 0,
  usuarioReportar VARCHAR(50),
  usuario VARCHAR(50),
  referencia VARCHAR(255),
  idSucursalElemento BIGINT NOT NULL DEFAULT 0,
  KEY (idPagoConsolidado),
  KEY (idElemento)
);

CREATE TABLE despago (
  idDespago INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  consecutivo INT NOT NULL,
  elemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL,
  monto DOUBLE NOT NULL DEFAULT 0,
  fechaElemento DATETIME,
  maquina VARCHAR(100),
  idSucursal BIGINT NOT NULL DEFAULT 0,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  motivo VARCHAR(255)
);

-- retiro: idRetiro comes from CONCAT(CODIGO_MODELO, timestamp) in entityAdd; guardarRetiro sends the retiro's own
-- idRetiro (0 for a new one), which AUTO_INCREMENT numbers
CREATE TABLE retiro (
  idRetiro BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  identificador INT NOT NULL,
  consecutivo INT NOT NULL DEFAULT 0,
  montoRetirado DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioReportar VARCHAR(50),
  usuarioAutoriza VARCHAR(50),
  montoDisponible DOUBLE NOT NULL DEFAULT 0,
  impreso TINYINT NOT NULL DEFAULT 0,
  numeroImpresion INT NOT NULL DEFAULT 0,
  impresora VARCHAR(100),
  maquinaImpresion VARCHAR(100)
);

-- retiro_diario: identificador is the day (yyMMdd)
CREATE TABLE retiro_diario (
  idRetiroDiario INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  identificador INT NOT NULL,
  consecutivo INT NOT NULL DEFAULT 0,
  montoActual DOUBLE NOT NULL DEFAULT 0,
  montoRetirado DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioReportar VARCHAR(50)
);

CREATE TABLE detalle_ingreso (
  idDetalleIngreso INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  identificador INT NOT NULL,
  usuarioCorte VARCHAR(50),
  monto DOUBLE NOT NULL DEFAULT 0,
  descripcion VARCHAR(255),
  montoNuevo DOUBLE NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME
);

CREATE TABLE folio_rojo (
  idFolioRojo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idElemento BIGINT NOT NULL,
  consecutivo INT NOT NULL DEFAULT 0,
  folioRojo INT NOT NULL DEFAULT 0,
  comentarios VARCHAR(255),
  usuarioCaptura VARCHAR(50),
  fechaCaptura DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  elemento INT NOT NULL DEFAULT 0,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  abreviaturaSucursal VARCHAR(10)
);

-- customers, credit, balances in favour, tickets and vouchers
CREATE TABLE segmento_cliente (
  idSegmentoCliente INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE cliente (
  idCliente BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idPersona BIGINT NOT NULL DEFAULT 0,
  telefono VARCHAR(20),
  celular VARCHAR(20),
  recibe VARCHAR(150),
  alerta VARCHAR(255),
  idSegmentoCliente INT NOT NULL DEFAULT 0,
  correo VARCHAR(150),
  estatus INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  aplicaCredito TINYINT(1) NOT NULL DEFAULT 0,
  creditoMaximo DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE empleado_cliente (
  idEmpleadoCliente BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCliente BIGINT NOT NULL,
  idEmpleado BIGINT NOT NULL
);

CREATE TABLE incidencia_cliente (
  idIncidenciaCliente BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCliente BIGINT NOT NULL,
  estatus INT NOT NULL DEFAULT 0,
  tipo INT NOT NULL DEFAULT 0,
  consecutivoRemision INT NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  descripcion VARCHAR(500),
  idSucursal BIGINT NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  sucursalEstatus BIGINT,
  comentarioEstatus VARCHAR(500)
);

CREATE TABLE datosfiscales (
  idDatosFiscales BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCliente BIGINT NOT NULL DEFAULT 0,
  nombreRazonSocial VARCHAR(255),
  rfc VARCHAR(13),
  idPais INT NOT NULL DEFAULT 0,
  idEstado INT NOT NULL DEFAULT 0,
  idMunicipio INT NOT NULL DEFAULT 0,
  idCiudad INT NOT NULL DEFAULT 0,
  colonia VARCHAR(150),
  codigoPostal VARCHAR(10),
  calle VARCHAR(150),
  numeroExterior VARCHAR(20),
  numeroInterior VARCHAR(20),
  telefono VARCHAR(20),
  correo VARCHAR(500), -- up to three addresses joined with *#*
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  regimenFiscal VARCHAR(10),
  usoCfdi VARCHAR(10)
);

CREATE TABLE correo_datos_fiscales (
  idCorreoDatosFiscales BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idDatosFiscales BIGINT NOT NULL,
  correo VARCHAR(150),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE saldo_favor (
  idSaldoFavor BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCliente BIGINT NOT NULL,
  saldoActual DOUBLE NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE movimientos_saldo_favor (
  idMovimientoSaldoFavor BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idSaldoFavor BIGINT NOT NULL,
  tipo INT NOT NULL DEFAULT 0,
  origen INT NOT NULL DEFAULT 0,
  fechaOrigen DATETIME,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  folio INT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  montoInicial DOUBLE NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  montoFinal DOUBLE NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50)
);

CREATE TABLE credito (
  idCredito BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCliente BIGINT NOT NULL,
  creditoActual DOUBLE NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE movimientos_credito (
  idMovimientoCredito BIGINT NOT NULL PRIMARY KEY,
  idCredito BIGINT NOT NULL,
  tipo INT NOT NULL DEFAULT 0,
  origen INT NOT NULL DEFAULT 0,
  fechaOrigen DATETIME,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  folio INT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  montoInicial DOUBLE NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  montoFinal DOUBLE NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  idFormaPago INT NOT NULL DEFAULT 0,
  referencia VARCHAR(100),
  idRemision BIGINT NOT NULL DEFAULT 0,
  procesado TINYINT(1) NOT NULL DEFAULT 0,
  idSucursalPago BIGINT NOT NULL DEFAULT 0,
  fechaProceso DATETIME
);

CREATE TABLE ticket (
  idTicket BIGINT NOT NULL PRIMARY KEY,
  identificador INT NOT NULL,
  consecutivo INT NOT NULL,
  monto DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL,
  descuento DOUBLE NOT NULL DEFAULT 0,
  pagado TINYINT(1) NOT NULL DEFAULT 0,
  atiende VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1,
  numeroImpresion INT NOT NULL DEFAULT 0,
  impreso TINYINT(1) NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioPago VARCHAR(50),
  fechaPago DATETIME,
  motivoCancelacion VARCHAR(500),
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME NOT NULL DEFAULT '0001-01-01'
);

CREATE TABLE producto_ticket (
  idTicket BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  atipica TINYINT(1) NOT NULL DEFAULT 0,
  consecutivoPromocion INT NOT NULL DEFAULT 0,
  precioCompra DOUBLE NOT NULL DEFAULT 0,
  idProductoPromocion BIGINT NOT NULL DEFAULT 0,
  descripcion VARCHAR(255)
);

CREATE TABLE vale (
  idVale BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  origen INT NOT NULL DEFAULT 0,
  fechaOrigen DATETIME,
  idOrigen BIGINT NOT NULL DEFAULT 0,
  consecutivoOrigen INT NOT NULL DEFAULT 0,
  montoVale DOUBLE NOT NULL DEFAULT 0,
  concepto VARCHAR(500),
  autoriza VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  maquinaCreacion VARCHAR(100),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  maquinaModificacion VARCHAR(100),
  comentarioEstatus VARCHAR(500),
  identificador VARCHAR(20),
  idSucursalOrigen BIGINT NOT NULL DEFAULT 0,
  sucursalEstatus BIGINT
);

CREATE TABLE producto_vale (
  idProductoVale INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idVale BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE ubicacion (
  idUbicacion BIGINT NOT NULL PRIMARY KEY,
  claveUbicacion VARCHAR(50),
  descripcion VARCHAR(255),
  estatus INT NOT NULL DEFAULT 1,
  idSucursal BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE persona (
  idPersona BIGINT NOT NULL PRIMARY KEY,
  nombre VARCHAR(150),
  apellidoPaterno VARCHAR(100),
  apellidoMaterno VARCHAR(100),
  fechaNacimiento DATETIME,
  curp VARCHAR(20),
  rfc VARCHAR(15),
  tipoPersona VARCHAR(20),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE proveedor (
  idProveedor BIGINT NOT NULL PRIMARY KEY,
  idPersona BIGINT NOT NULL DEFAULT 0,
  telefono VARCHAR(30),
  telefono2 VARCHAR(30),
  observaciones VARCHAR(500),
  contacto VARCHAR(150),
  fax VARCHAR(30),
  condicion VARCHAR(150),
  correo VARCHAR(150),
  contactoCompra VARCHAR(150),
  contactoPago VARCHAR(150),
  metodoEnvio INT NOT NULL DEFAULT -1,
  estatus INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  diasEntrega INT NOT NULL DEFAULT 0,
  areaProveedor INT NOT NULL DEFAULT -1,
  modoContacto INT NOT NULL DEFAULT -1,
  metodoSurtido INT NOT NULL DEFAULT 0,
  formaPago INT NOT NULL DEFAULT 0
);

CREATE TABLE proveedor_producto (
  idProveedorProducto BIGINT NOT NULL PRIMARY KEY,
  idProducto BIGINT NOT NULL,
  idProveedor BIGINT NOT NULL,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  esPrincipal INT NOT NULL DEFAULT 0, -- INT: the code reads it as text "1"
  idSucursal BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE paquete (
  idPaquete BIGINT NOT NULL PRIMARY KEY,
  codigo VARCHAR(50),
  descripcion VARCHAR(255),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE producto_paquete (
  idProductoPaquete INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idPaquete BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE catalogo_movimientos (
  idCatalogoMovimiento INT NOT NULL PRIMARY KEY,
  descripcion VARCHAR(150),
  tipo INT NOT NULL DEFAULT 0
);

CREATE TABLE calendario_conteo (
  idCalendarioConteo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(255),
  clave VARCHAR(50),
  fecha DATETIME,
  fechaConteo DATETIME,
  parametro INT NOT NULL DEFAULT 0,
  fechaRegistro DATETIME,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1
);

-- RepositorioConfiguracion
CREATE TABLE tipo_equipo (
  idTipoEquipo INT AUTO_INCREMENT PRIMARY KEY,
  idTipo INT NOT NULL,
  nombreEquipo VARCHAR(100),
  usuarioReportar VARCHAR(50),
  dispositivoEncuesta VARCHAR(100)
);

CREATE TABLE configuracion_correo (
  idConfiguracionCorreo INT AUTO_INCREMENT PRIMARY KEY,
  codigo VARCHAR(50),
  descripcion VARCHAR(200),
  host VARCHAR(100),
  port INT,
  username VARCHAR(100),
  password VARCHAR(100),
  `from` VARCHAR(100)
);

CREATE TABLE correo_sucursal (
  idCorreoSucursal BIGINT AUTO_INCREMENT PRIMARY KEY,
  idSucursal BIGINT,
  correo VARCHAR(100),
  descripcion VARCHAR(200)
);

-- users, permissions and branches (RepositorioUsuario, RepositorioSeguridad)
CREATE TABLE usuario_permiso (
  usuario VARCHAR(50) NOT NULL,
  permiso INT NOT NULL,
  KEY (usuario)
);

CREATE TABLE usuario_sucursal (
  usuario VARCHAR(50) NOT NULL,
  idSucursal BIGINT NOT NULL,
  KEY (usuario)
);

-- menus and permissions (RepositorioSeguridad.listaMenusPermisos): padre 0 is a top menu
CREATE TABLE permiso (
  idPermiso INT NOT NULL PRIMARY KEY,
  descripcion VARCHAR(100),
  padre INT NOT NULL DEFAULT 0
);

-- people and addresses
CREATE TABLE marca (
  idMarca INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE pais (
  idPais INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1,
  nacionalidad VARCHAR(100),
  clave VARCHAR(10)
);

CREATE TABLE estado (
  idEstado INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  idPais INT,
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE ciudad (
  idCiudad INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  idEstado INT,
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE municipio (
  idMunicipio INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  idEstado INT,
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE colonia (
  idColonia BIGINT NOT NULL PRIMARY KEY,
  descripcion VARCHAR(150),
  idPais INT,
  idEstado INT,
  idMunicipio INT,
  codigoPostal VARCHAR(10),
  parametro DOUBLE NOT NULL DEFAULT 0,
  flete DOUBLE NOT NULL DEFAULT 0,
  fleteDomingo DOUBLE NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  kilometros DOUBLE NOT NULL DEFAULT 0,
  costoKm DOUBLE NOT NULL DEFAULT 0,
  tipo INT NOT NULL DEFAULT 0
);

CREATE TABLE zona_colonia (
  idZonaColonia INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idColonia BIGINT NOT NULL,
  zona VARCHAR(50),
  idSucursal BIGINT NOT NULL
);

CREATE TABLE parametro_colonia (
  idParametroColonia BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  kmInicial DOUBLE NOT NULL,
  kmFinal DOUBLE NOT NULL,
  costoKM DOUBLE NOT NULL DEFAULT 0,
  parametro DOUBLE NOT NULL DEFAULT 0,
  envio DOUBLE NOT NULL DEFAULT 0,
  envioDomingoFestivo DOUBLE NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE domicilio (
  idDomicilio BIGINT NOT NULL PRIMARY KEY,
  calle VARCHAR(150),
  numero VARCHAR(30),
  idPais INT,
  idEstado INT,
  idMunicipio INT,
  idColonia BIGINT,
  entrecalles VARCHAR(200),
  referencias VARCHAR(300),
  tipoDomicilio INT,
  idPersona BIGINT,
  origenDomicilio INT,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  esPrincipal INT NOT NULL DEFAULT 0,
  activa BOOLEAN NOT NULL DEFAULT 1,
  esEmpresa BOOLEAN NOT NULL DEFAULT 0,
  cliente VARCHAR(150),
  telefono VARCHAR(20),
  celular VARCHAR(20),
  recibe VARCHAR(150),
  urlMaps VARCHAR(300),
  comentarios VARCHAR(500),
  KEY (idPersona)
);

CREATE TABLE telefono (
  idTelefono BIGINT NOT NULL PRIMARY KEY,
  idEntidad BIGINT,
  codigoModelo INT,
  telefono VARCHAR(20),
  tipo INT,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  nombre VARCHAR(100)
);

-- notifications, cancellation requests, staff acquisitions
CREATE TABLE notificacion (
  idNotificacion BIGINT PRIMARY KEY,
  tipo INT,
  mensaje VARCHAR(500),
  idSucursalOrigen BIGINT,
  idSucursalDestino BIGINT,
  estatus INT NOT NULL DEFAULT 0,
  comentarioEstatus VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  inicioVigencia DATE,
  finVigencia DATE
);

CREATE TABLE solicitud_cancelacion (
  idSolicitudCancelacion INT AUTO_INCREMENT PRIMARY KEY,
  personaAvisada VARCHAR(100),
  elemento INT,
  idElemento BIGINT,
  consecutivo INT,
  idSucursal BIGINT,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  motivo VARCHAR(500),
  estatus INT NOT NULL DEFAULT 0,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE adquisicion_empleado (
  idAdquisicionEmpleado BIGINT PRIMARY KEY,
  idEmpleado BIGINT,
  codigoConcepto VARCHAR(3),
  monto DECIMAL(14,2) NOT NULL DEFAULT 0,
  fecha DATETIME,
  idSucursal BIGINT,
  estatus INT NOT NULL DEFAULT 1,
  tipo INT,
  comentarios VARCHAR(500),
  periodos INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  consecutivo INT,
  comentariosEstatus VARCHAR(500)
);

CREATE TABLE producto_adquisicion (
  idProductoAdquisicion INT AUTO_INCREMENT PRIMARY KEY,
  idAdquisicion BIGINT,
  idProducto BIGINT,
  cantidad DOUBLE,
  precio DOUBLE,
  importe DOUBLE
);

-- settlements (pago_liquidacion) and orders
CREATE TABLE pago_liquidacion (
  idPagoLiquidacion BIGINT NOT NULL PRIMARY KEY,
  idProveedor BIGINT NOT NULL DEFAULT 0,
  factura VARCHAR(50),
  importe DOUBLE NOT NULL DEFAULT 0,
  condicionesPago INT NOT NULL DEFAULT 0,
  fechaFactura DATE,
  fechaRevision DATE,
  fechaVencimiento DATE,
  observaciones VARCHAR(500),
  estatus INT NOT NULL DEFAULT 1,
  origen VARCHAR(50),
  fechaPago DATETIME,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  estatusFactura INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE producto_pago_liquidacion (
  idProductoPagoLiquidacion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idPagoLiquidacion BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  precioDescuento DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  actualizado DATETIME,
  maquinaActualizado VARCHAR(100),
  KEY (idPagoLiquidacion)
);

-- orden: idProveedor holds the supplier of a purchase or request, the destination branch of any other order
CREATE TABLE orden (
  idOrden BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  tipoOrden INT NOT NULL DEFAULT 0,
  idProveedor BIGINT NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  fechaEntrega DATETIME,
  estatus INT NOT NULL DEFAULT 0,
  metodoSurtido INT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  maquina VARCHAR(100),
  referenciaOrden VARCHAR(100),
  solicitante VARCHAR(100),
  usuarioSurtido VARCHAR(50),
  fechaSurtido DATETIME,
  motivoCancelacion VARCHAR(255),
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  vale VARCHAR(50),
  idSolicitaOrden INT NOT NULL DEFAULT -1,
  KEY (idSucursal, consecutivo)
);

CREATE TABLE producto_orden (
  idProductoOrden INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrden BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidadSolicitada DOUBLE NOT NULL DEFAULT 0,
  cantidadSurtida DOUBLE NOT NULL DEFAULT 0,
  precioCompraActual DOUBLE NOT NULL DEFAULT 0,
  precioCompraOrden DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  estatusProducto INT NOT NULL DEFAULT 0,
  productoReferencia BIGINT NOT NULL DEFAULT 0,
  descripcion VARCHAR(255),
  KEY (idOrden)
);

-- solicita_orden: who can ask for a purchase order, per branch (RepositorioOrden.listaOrdenSolicita)
CREATE TABLE solicita_orden (
  idSolicitaOrden INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  solicita VARCHAR(100),
  idSucursal BIGINT NOT NULL DEFAULT 0
);

-- trucks, spare parts and workshop orders
CREATE TABLE camion (
  idCamion BIGINT NOT NULL PRIMARY KEY,
  codigoInterno VARCHAR(20) NOT NULL,
  nombre VARCHAR(100),
  descripcion VARCHAR(200),
  placas VARCHAR(20),
  numeroSerie VARCHAR(50),
  capacidad VARCHAR(50),
  tipo INT NOT NULL DEFAULT 0,
  modelo INT NOT NULL DEFAULT 0,
  adaptacion VARCHAR(100),
  chofer BIGINT NOT NULL DEFAULT 0,
  combustible INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  estatus INT NOT NULL DEFAULT 1,
  costoViaje DECIMAL(14,2) NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE camion_refaccion (
  idCamionRefaccion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCamion BIGINT NOT NULL,
  idRefaccion BIGINT NOT NULL,
  cantidad INT NOT NULL DEFAULT 0,
  descripcion VARCHAR(200)
);

CREATE TABLE servicio_camion (
  idServicioCamion BIGINT NOT NULL PRIMARY KEY,
  idCamion BIGINT NOT NULL,
  descripcion VARCHAR(200),
  periodicidad INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE categoria_refaccion (
  idCategoriaRefaccion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  descripcion VARCHAR(100),
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE refaccion (
  idRefaccion BIGINT NOT NULL PRIMARY KEY,
  codigo VARCHAR(30) NOT NULL,
  descripcion VARCHAR(200),
  precio DECIMAL(14,2) NOT NULL DEFAULT 0,
  usos VARCHAR(200),
  existencia DECIMAL(14,2) NOT NULL DEFAULT 0,
  zona VARCHAR(50),
  estatus INT NOT NULL DEFAULT 1,
  idUnidadCompra INT NOT NULL DEFAULT 0,
  idProveedor BIGINT NOT NULL DEFAULT 0,
  numeroParte VARCHAR(50),
  idCategoriaRefaccion INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE refaccion_servicio (
  idRefaccionServicio INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idServicioCamion BIGINT NOT NULL,
  idRefaccion BIGINT NOT NULL,
  cantidad DECIMAL(14,2) NOT NULL DEFAULT 0
);

-- the workshop order and its flow: a step's date reads '0001-01-01' until the order reaches it
CREATE TABLE orden_taller (
  idOrdenTaller BIGINT NOT NULL PRIMARY KEY,
  idCamion BIGINT NOT NULL,
  consecutivo INT NOT NULL DEFAULT 0,
  fechaOrden DATETIME,
  tipoOrden INT NOT NULL DEFAULT 0,
  observaciones VARCHAR(500),
  tipoProgramacion INT NOT NULL DEFAULT 0,
  tiempoEspera INT NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  idChofer BIGINT NOT NULL DEFAULT 0,
  lugar INT NOT NULL DEFAULT 0,
  estatusUnidad INT NOT NULL DEFAULT 0,
  clasificacion INT NOT NULL DEFAULT 0,
  diagnosticoRapido VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE flujo_orden_taller (
  idFlujoOrdenTaller INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL UNIQUE,
  estatus INT NOT NULL DEFAULT 0,
  comentarioReportado VARCHAR(500), usuarioReportado VARCHAR(50), fechaReportado DATETIME NOT NULL DEFAULT '0001-01-01', maquinaReportado VARCHAR(100),
  comentarioRevision VARCHAR(500), usuarioRevision VARCHAR(50), fechaRevision DATETIME NOT NULL DEFAULT '0001-01-01', maquinaRevision VARCHAR(100),
  comentarioEnTaller VARCHAR(500), usuarioEnTaller VARCHAR(50), fechaEnTaller DATETIME NOT NULL DEFAULT '0001-01-01', maquinaEnTaller VARCHAR(100),
  comentarioFinalizado VARCHAR(500), usuarioFinalizado VARCHAR(50), fechaFinalizado DATETIME NOT NULL DEFAULT '0001-01-01', maquinaFinalizado VARCHAR(100),
  comentarioEntregado VARCHAR(500), usuarioEntregado VARCHAR(50), fechaEntregado DATETIME NOT NULL DEFAULT '0001-01-01', maquinaEntregado VARCHAR(100),
  comentarioCancelado VARCHAR(500), usuarioCancelado VARCHAR(50), fechaCancelado DATETIME NOT NULL DEFAULT '0001-01-01', maquinaCancelado VARCHAR(100)
);

CREATE TABLE falla_general_taller (
  idFallaGeneralTaller INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  codigoFalla VARCHAR(20) NOT NULL,
  descripcion VARCHAR(200),
  fallaPadre VARCHAR(20),
  estatus INT NOT NULL DEFAULT 1,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE falla_orden_taller (
  idFallaOrdenTaller INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL,
  idFallaGeneralTaller INT NOT NULL,
  comentarios VARCHAR(500),
  origen INT NOT NULL DEFAULT 0
);

CREATE TABLE refaccion_en_taller (
  idRefaccionEnTaller INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL,
  idRefaccion BIGINT NOT NULL,
  cantidad DECIMAL(14,2) NOT NULL DEFAULT 0
);

CREATE TABLE orden_taller_revision (
  idOrdenTallerRevision INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL,
  tiempoEstimado VARCHAR(50),
  trabajoRealizar VARCHAR(500),
  mecanicoAsignado BIGINT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  seUsaronRefacciones INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE orden_taller_en_taller (
  idOrdenTallerEnTaller INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL,
  observaciones VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE orden_taller_finalizado (
  idOrdenTallerFinalizado INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL,
  tipoReparacion INT NOT NULL DEFAULT 0,
  horasTrabajo DECIMAL(10,2) NOT NULL DEFAULT 0,
  observaciones VARCHAR(500),
  mecanicoAsignado BIGINT NOT NULL DEFAULT 0,
  montoTotal DECIMAL(14,2) NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE orden_taller_entregado (
  idOrdenTallerEntregado INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idOrdenTaller BIGINT NOT NULL,
  entregadoA VARCHAR(100),
  observaciones VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE reporte_logistica_taller (
  idReporteLogisticaTaller INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  idCamion BIGINT NOT NULL,
  idOrdenTaller BIGINT,
  lugar INT NOT NULL DEFAULT 0,
  urlMaps VARCHAR(500),
  fallaGeneral VARCHAR(200),
  posibleFalla VARCHAR(200),
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 0,
  idChofer BIGINT NOT NULL DEFAULT 0,
  telefono VARCHAR(20),
  cargado INT NOT NULL DEFAULT 0,
  noOrillado INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

-- branch printing data
CREATE TABLE impresion_sucursal (
  idConfiguracion INT AUTO_INCREMENT PRIMARY KEY,
  idSucursal BIGINT,
  titulo VARCHAR(200),
  subTitulo VARCHAR(200),
  direccion VARCHAR(300),
  municipio VARCHAR(100),
  rfc VARCHAR(20)
);

CREATE TABLE comentario_producto (
  idComentarioProducto BIGINT NOT NULL PRIMARY KEY,
  idProducto BIGINT NOT NULL,
  comentario VARCHAR(1000),
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50)
);

CREATE TABLE promocion (
  idPromocion BIGINT NOT NULL PRIMARY KEY,
  codigo VARCHAR(50),
  consecutivo INT NOT NULL DEFAULT 0,
  descripcion VARCHAR(255),
  descripcionLarga VARCHAR(1000),
  inicioVigencia DATE,
  finVigencia DATE,
  estatus INT NOT NULL DEFAULT 1,
  tipoPromocion INT NOT NULL DEFAULT 0,
  productoBase BIGINT NOT NULL DEFAULT 0,
  cantidadProductoBase DOUBLE NOT NULL DEFAULT 0,
  productoPromocion BIGINT NOT NULL DEFAULT 0,
  cantidadProductoPromocion DOUBLE NOT NULL DEFAULT 0,
  procentajePromocion DOUBLE NOT NULL DEFAULT 0,
  sucursalAlta BIGINT NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  cantidadBase DOUBLE NOT NULL DEFAULT 0,
  sucursalPromocion BIGINT NOT NULL DEFAULT 0 -- 0 = todas las sucursales
);

-- envio / producto_envio: the pending deliveries of a product (RepositorioProducto.entregasPendientes) and the
-- deliveries of remisiones (RepositorioEnvio); tipo: 0 trip of the front (frente), 2 collection (cobro)
CREATE TABLE envio (
  idEnvio BIGINT NOT NULL PRIMARY KEY,
  idRemision BIGINT NOT NULL DEFAULT 0,
  consecutivo INT NOT NULL DEFAULT 0,
  fechaEntrega DATETIME NOT NULL DEFAULT '0001-01-01',
  idSucursalOrigen BIGINT NOT NULL DEFAULT 0,
  idSucursalDestino BIGINT NOT NULL DEFAULT 0,
  tipo INT NOT NULL DEFAULT 0,
  modoEnvio INT NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  abono DOUBLE NOT NULL DEFAULT 0,
  restante DOUBLE NOT NULL DEFAULT 0,
  montosCeros BOOLEAN NOT NULL DEFAULT 0,
  envia VARCHAR(100),
  comentarios VARCHAR(1000),
  estatus INT NOT NULL DEFAULT 0,
  numeroImpresion INT NOT NULL DEFAULT 0,
  fechaImpreso DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioImpreso VARCHAR(50),
  fechaProceso DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioProceso VARCHAR(50),
  fechaCargado DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioCargado VARCHAR(50),
  fechaEnRuta DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioEnRuta VARCHAR(50),
  observacionesSalida VARCHAR(500),
  chofer BIGINT NOT NULL DEFAULT -1,
  checador BIGINT NOT NULL DEFAULT -1,
  idCamion BIGINT NOT NULL DEFAULT -1,
  costoViaje DOUBLE NOT NULL DEFAULT 0,
  fechaEntregado DATETIME DEFAULT '0001-01-01',
  usuarioEntregado VARCHAR(50),
  observacionesEntrega VARCHAR(500),
  kmInicial DOUBLE NOT NULL DEFAULT 0,
  kmFinal DOUBLE NOT NULL DEFAULT 0,
  llegadaCliente TIME NOT NULL DEFAULT '00:00:00',
  salidaCliente TIME NOT NULL DEFAULT '00:00:00',
  fechaBloqueo DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioBloqueo VARCHAR(50),
  fechaClienteLleva DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioClienteLleva VARCHAR(50),
  motivoCancelacion VARCHAR(500),
  fechaCancelacion DATETIME DEFAULT '0001-01-01',
  usuarioCancelacion VARCHAR(50),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01',
  fechaPago DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioPago VARCHAR(50),
  numeroViaje INT NOT NULL DEFAULT 1,
  viajeCompleto TINYINT NOT NULL DEFAULT 0,
  viajePagado TINYINT NOT NULL DEFAULT 0,
  esFaltante TINYINT NOT NULL DEFAULT 0,
  viajesMultiples TINYINT NOT NULL DEFAULT 0,
  abonoOriginal DOUBLE NOT NULL DEFAULT 0,
  faltanteOriginal DOUBLE NOT NULL DEFAULT 0,
  montoOriginal DOUBLE NOT NULL DEFAULT 0,
  usuarioAsignado VARCHAR(50)
);

CREATE TABLE producto_envio (
  idProductoEnvio INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idEnvio BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  cantidadEnviar DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  atipica BOOLEAN NOT NULL DEFAULT 0,
  consecutivoPromocion INT NOT NULL DEFAULT 0,
  idIncidenciaCliente BIGINT NOT NULL DEFAULT 0,
  precioCompra DOUBLE NOT NULL DEFAULT 0,
  idProductoPromocion BIGINT NOT NULL DEFAULT 0,
  descripcion VARCHAR(255)
);

CREATE TABLE calendario_clasificacion (
  idCalendarioClasificacion INT NOT NULL,
  fechaInicial DATE,
  fechaFinal DATE,
  fechaEjecucion DATETIME,
  maquina VARCHAR(100),
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  idSucursal BIGINT NOT NULL,
  PRIMARY KEY (idCalendarioClasificacion, idSucursal)
);

CREATE TABLE producto_clasificacion (
  idProductoClasificacion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idCalendarioClasificacion INT NOT NULL,
  idProducto BIGINT NOT NULL,
  idSucursal BIGINT NOT NULL,
  venta DOUBLE NOT NULL DEFAULT 0,
  porcentaje DOUBLE NOT NULL DEFAULT 0,
  sumaPorcentaje DOUBLE NOT NULL DEFAULT 0,
  clasificacion VARCHAR(5)
);

CREATE TABLE calendario_compras (
  idCalendarioCompras INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  fechaCompra DATE,
  idProveedor BIGINT NOT NULL,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

-- accionesClasificacionProductos (RepositorioCalendarioClasificacion.procesarInformacion):
-- _opcion 1 genera los renglones del calendario: por producto activo de la sucursal la venta del periodo
-- (total de sus renglones en tickets y remisiones no cancelados de la sucursal entre las fechas) y su porcentaje
-- del total; cualquier opción regresa los renglones,
-- de mayor a menor venta, para que quien llama ponga la clasificación (actualizarClasificacionPorcentaje).
-- _porcentaje se recibe y no se usa aquí.
DELIMITER //
CREATE PROCEDURE accionesClasificacionProductos(IN _opcion INT, IN _idCalendarioClasificacion INT, IN _fechaInicial DATE, IN _fechaFinal DATE, IN _idSucursal BIGINT, IN _porcentaje DOUBLE)
BEGIN
  DECLARE total DOUBLE;
  IF _opcion = 1 THEN
    DELETE FROM producto_clasificacion WHERE idCalendarioClasificacion = _idCalendarioClasificacion AND idSucursal = _idSucursal;
    INSERT INTO producto_clasificacion (idCalendarioClasificacion, idProducto, idSucursal, venta)
      SELECT _idCalendarioClasificacion, B.idProducto, B.idSucursal, IFNULL(SUM(V.total), 0)
      FROM producto A INNER JOIN producto_sucursal B ON (A.idProducto = B.idProducto)
      LEFT JOIN (SELECT D.idProducto, D.total FROM ticket T INNER JOIN producto_ticket D ON (D.idTicket = T.idTicket)
          WHERE T.idSucursal = _idSucursal AND T.estatus <> 4 AND DATE(T.fechaCreacion) BETWEEN _fechaInicial AND _fechaFinal
        UNION ALL SELECT D.idProducto, D.total FROM remision R INNER JOIN producto_remision D ON (D.idRemision = R.idRemision)
          WHERE R.idSucursal = _idSucursal AND R.estatus <> 4 AND DATE(R.fechaCreacion) BETWEEN _fechaInicial AND _fechaFinal) V ON (V.idProducto = A.idProducto)
      WHERE B.idSucursal = _idSucursal AND A.estatus = 1 GROUP BY B.idProducto, B.idSucursal;
    SELECT SUM(venta) INTO total FROM producto_clasificacion WHERE idCalendarioClasificacion = _idCalendarioClasificacion AND idSucursal = _idSucursal;
    UPDATE producto_clasificacion SET porcentaje = IF(total > 0, venta * 100 / total, 0)
      WHERE idCalendarioClasificacion = _idCalendarioClasificacion AND idSucursal = _idSucursal;
  END IF;
  SELECT C.idProductoClasificacion, C.idProducto, A.codigoInterno, A.descripcion, C.venta, C.porcentaje, C.sumaPorcentaje, C.clasificacion
    FROM producto_clasificacion C INNER JOIN producto A ON (C.idProducto = A.idProducto)
    WHERE C.idCalendarioClasificacion = _idCalendarioClasificacion AND C.idSucursal = _idSucursal ORDER BY C.venta DESC;
END//
DELIMITER ;

-- stock adjustments, losses, internal use and returns
CREATE TABLE faltante (
  idFaltante INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idProducto BIGINT NOT NULL,
  reporta VARCHAR(100),
  estatus INT NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioAtencion VARCHAR(50),
  fechaAtencion DATETIME,
  maquinaModificacion VARCHAR(100)
);

CREATE TABLE devolucion (
  idDevolucion BIGINT NOT NULL PRIMARY KEY,
  identificador INT NOT NULL,
  consecutivo INT NOT NULL,
  folio INT NOT NULL DEFAULT 0,
  elemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL DEFAULT 0,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  fechaElemento DATETIME,
  monto DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  idSucursalOrigen BIGINT,
  atiende VARCHAR(100),
  motivo VARCHAR(500),
  estatus INT NOT NULL DEFAULT 1,
  estatusFinanciero INT NOT NULL DEFAULT 1,
  comentariosEstatus VARCHAR(500),
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME,
  motivoCancelacion VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE producto_devolucion (
  idProductoDevolucion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idDevolucion BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  cantidadDevolver DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 0
);

-- rentals; flujo_remision is the flow of a remision or a renta (idRemision), one row per trip
CREATE TABLE renta (
  idRenta BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  dias INT NOT NULL DEFAULT 0,
  secciones INT NOT NULL DEFAULT 0,
  tipo INT NOT NULL DEFAULT 0,
  idCliente BIGINT NOT NULL DEFAULT 0,
  idDomicilio BIGINT NOT NULL DEFAULT 0,
  fechaInicio DATETIME,
  fechaFin DATETIME,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  recibe VARCHAR(150),
  estatus INT NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  impreso TINYINT(1) NOT NULL DEFAULT 0,
  atiende VARCHAR(100),
  fechaPago DATETIME,
  usuarioPago VARCHAR(50),
  sucursalPago BIGINT,
  motivoCancelacion VARCHAR(500),
  llaveComprobante VARCHAR(100),
  fleteDomingo TINYINT(1) NOT NULL DEFAULT 0,
  pagado TINYINT(1) NOT NULL DEFAULT 0,
  envioExpress TINYINT(1) NOT NULL DEFAULT 0,
  numeroImpresion INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME,
  comentarios VARCHAR(500),
  esTransferencia TINYINT(1) NOT NULL DEFAULT 0,
  KEY (idSucursal, consecutivo)
);

CREATE TABLE producto_renta (
  idProductoRenta INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idRenta BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  idIncidenciaCliente BIGINT NOT NULL DEFAULT 0,
  KEY (idRenta)
);

CREATE TABLE flujo_remision (
  idRemision BIGINT NOT NULL,
  numeroViaje INT NOT NULL DEFAULT 1,
  estatus INT NOT NULL DEFAULT 0,
  fechaGuardado DATETIME NOT NULL DEFAULT '0001-01-01',
  fechaImpreso DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioImpresion VARCHAR(50),
  impresora VARCHAR(100),
  fechaProceso DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioProceso VARCHAR(50),
  areaAsignada BIGINT NOT NULL DEFAULT 0,
  fechaCargando DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioCargando VARCHAR(50),
  fechaRuta DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioRuta VARCHAR(50),
  observacionSalida VARCHAR(500),
  chofer BIGINT NOT NULL DEFAULT -1,
  checador BIGINT NOT NULL DEFAULT -1,
  idCamion BIGINT NOT NULL DEFAULT -1,
  costoViaje DOUBLE NOT NULL DEFAULT 0,
  fechaEntregado DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioEntregado VARCHAR(50),
  observacionEntrega VARCHAR(500),
  kmInicial DOUBLE NOT NULL DEFAULT 0,
  kmFinal DOUBLE NOT NULL DEFAULT 0,
  llegadaCliente TIME NOT NULL DEFAULT '00:00:00',
  salidaCliente TIME NOT NULL DEFAULT '00:00:00',
  fechaCancelado DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioCancelado VARCHAR(50),
  motivoCancelacion VARCHAR(500),
  usuarioClienteLleva VARCHAR(50),
  fechaClienteLleva DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioFrente VARCHAR(50),
  fechaFrente DATETIME NOT NULL DEFAULT '0001-01-01',
  idSucursalFrente BIGINT NOT NULL DEFAULT -1,
  fechaNoEntregado DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioNoEntregado VARCHAR(50),
  observacionNoEntregado VARCHAR(500),
  viajeCompleto TINYINT NOT NULL DEFAULT 0,
  esFaltante TINYINT NOT NULL DEFAULT 0,
  pagado TINYINT NOT NULL DEFAULT 0,
  usuarioAsignado VARCHAR(50),
  PRIMARY KEY (idRemision, numeroViaje)
);

-- areas and the employees assigned to them
CREATE TABLE area (
  idArea BIGINT PRIMARY KEY,
  descripcion VARCHAR(100),
  idEmpleado BIGINT NOT NULL DEFAULT 0,
  aplicaRequisicion BOOLEAN NOT NULL DEFAULT 0, -- read back with bool.Parse
  estatus INT NOT NULL DEFAULT 1
);

CREATE TABLE empleado_area (
  idEmpleado BIGINT,
  idArea BIGINT
);

-- CFDI vouchers, CONTPAQi documents, invoice programming, sections and control
CREATE TABLE cfdi_comprobante (
  idComprobante BIGINT PRIMARY KEY,
  idRemision BIGINT,
  idEmisor INT,
  version VARCHAR(5),
  serie VARCHAR(10),
  folio VARCHAR(20),
  fecha VARCHAR(25),
  formaPago VARCHAR(5),
  subtotal DECIMAL(14,2) NOT NULL DEFAULT 0,
  descuento DECIMAL(14,2) NOT NULL DEFAULT 0,
  moneda VARCHAR(5),
  tipoCambio DECIMAL(14,4) NOT NULL DEFAULT 1,
  total DECIMAL(14,2) NOT NULL DEFAULT 0,
  tipoDeComprobante VARCHAR(5),
  metodoPago VARCHAR(5),
  lugarExpedicion VARCHAR(10),
  noCertificado VARCHAR(30),
  confirmacion VARCHAR(20),
  UUID VARCHAR(40),
  estatus INT NOT NULL DEFAULT 0,
  usoCFDI VARCHAR(5),
  exportacion VARCHAR(5),
  regimenFiscalReceptor VARCHAR(5),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME
);

CREATE TABLE cfdi_comprobante_concepto (
  idComprobante BIGINT,
  consecutivo INT,
  claveProdServ VARCHAR(10),
  noIdentificacion VARCHAR(50),
  cantidad DECIMAL(14,4),
  claveUnidad VARCHAR(10),
  unidad VARCHAR(50),
  valorUnitario DECIMAL(14,4),
  importe DECIMAL(14,2),
  descuento DECIMAL(14,2)
);

CREATE TABLE cfdi_comprobante_impuesto_traslado (
  idComprobante BIGINT,
  consecutivo INT,
  base DECIMAL(14,2),
  impuesto VARCHAR(5),
  tipoFactor VARCHAR(10),
  tasaCuota DECIMAL(8,6),
  importe DECIMAL(14,2)
);

CREATE TABLE cfdi_comprobante_emisor (idComprobante BIGINT, rfc VARCHAR(13), nombre VARCHAR(200), regimenFiscal VARCHAR(5));

CREATE TABLE cfdi_comprobante_receptor (
  idComprobante BIGINT,
  rfc VARCHAR(13),
  nombre VARCHAR(200),
  residenciaFiscal VARCHAR(5),
  numRegIdTrib VARCHAR(40),
  usoCFDI VARCHAR(5)
);

CREATE TABLE cfdi_folio_comprobante (idEmisor INT, serie VARCHAR(10), folio INT NOT NULL DEFAULT 0);

CREATE TABLE cfdi_mensajes (
  idMensaje BIGINT AUTO_INCREMENT PRIMARY KEY,
  idComprobante BIGINT,
  idRemision BIGINT,
  serie VARCHAR(10),
  folio VARCHAR(20),
  codigoMensaje VARCHAR(20),
  mensaje TEXT,
  fecha DATETIME,
  usuario VARCHAR(50)
);

CREATE TABLE cfdi_comprobante_cancelacion (
  idComprobanteCancelacion INT AUTO_INCREMENT PRIMARY KEY,
  idComprobante BIGINT,
  claveMotivo VARCHAR(5),
  comentariosCancelacion VARCHAR(500),
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME
);

-- elements (remisiones, tickets) grouped in a consolidated invoice
CREATE TABLE cfdi_elemento_factura (
  idElementoFactura INT AUTO_INCREMENT PRIMARY KEY,
  idElementoConsolidado BIGINT,
  idElemento BIGINT,
  fechaElemento DATETIME,
  tipoElemento INT,
  esPrincipal INT NOT NULL DEFAULT 0
);

-- estatus is read with Convert.ToBoolean: BOOLEAN
CREATE TABLE contpaqi_configuracion (
  idConfiguracionContpaq INT AUTO_INCREMENT PRIMARY KEY,
  SdkRutaEjecutables VARCHAR(300),
  SdkSistema VARCHAR(100),
  SdkUsuario VARCHAR(50),
  SdkClave VARCHAR(50),
  SdkRutaEmpresa VARCHAR(300),
  SdkRutaReporte VARCHAR(300),
  SdkRutaComprobantes VARCHAR(300),
  sistemaOrigen INT NOT NULL DEFAULT 0,
  codigoConcepto VARCHAR(20),
  serie VARCHAR(10),
  passwordEmisor VARCHAR(100),
  maquina VARCHAR(100),
  idSucursal BIGINT,
  tipo VARCHAR(50),
  sistema VARCHAR(50),
  url VARCHAR(300),
  estatus BOOLEAN NOT NULL DEFAULT 1,
  idEmpresaContpaq INT NOT NULL DEFAULT 0
);

-- timbrado and documentosGenerados are read with Convert.ToBoolean (BOOLEAN; the queries that compare them
-- with "1" select timbrado+0); seccionada, seccionadaLibre and nuevoProceso are read as "1"/int: plain TINYINT
CREATE TABLE contpaqi_documento (
  idDocumentoContpaqi BIGINT PRIMARY KEY,
  elemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL DEFAULT 0,
  serie VARCHAR(10),
  folio INT NOT NULL DEFAULT 0,
  codigoConcepto VARCHAR(20),
  idSucursal BIGINT,
  idDocumento INT NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  timbrado BOOLEAN NOT NULL DEFAULT 0,
  fechaTimbrado DATETIME,
  usuarioTimbrado VARCHAR(50),
  moneda INT NOT NULL DEFAULT 1,
  formaPago VARCHAR(5),
  metodoPago VARCHAR(5),
  regimenFiscal VARCHAR(5),
  usoCfdi VARCHAR(5),
  documentosGenerados BOOLEAN NOT NULL DEFAULT 0,
  idEmpresaContpaq INT NOT NULL DEFAULT 0,
  rutaDocumentos VARCHAR(300),
  idDatosFiscales BIGINT NOT NULL DEFAULT 0,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  razonSocialGenerica VARCHAR(255),
  correoGenerico VARCHAR(255),
  observaciones VARCHAR(500),
  seccionada TINYINT NOT NULL DEFAULT 0,
  numeroSeccion INT NOT NULL DEFAULT 0,
  idSeccionFactura BIGINT NOT NULL DEFAULT 0,
  monto DECIMAL(14,2) NOT NULL DEFAULT 0,
  sucursalElemento BIGINT NOT NULL DEFAULT 0,
  fechaElemento DATETIME,
  seccionadaLibre TINYINT NOT NULL DEFAULT 0,
  mensaje VARCHAR(500),
  nuevoProceso TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE codigo_factura (
  idCodigoFactura INT AUTO_INCREMENT PRIMARY KEY,
  elemento INT,
  idElemento BIGINT,
  codigoFacturacion VARCHAR(50),
  idSucursal BIGINT,
  estatus INT NOT NULL DEFAULT 0
);

CREATE TABLE programacion_factura (
  idProgramacionFactura BIGINT PRIMARY KEY,
  elemento INT,
  idElemento BIGINT NOT NULL DEFAULT 0,
  idDatosFiscales BIGINT,
  estatus INT NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  intentos INT NOT NULL DEFAULT 0,
  enviarCorreo TINYINT NOT NULL DEFAULT 0,
  mensaje VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  regimenFiscal VARCHAR(5),
  usoCfdi VARCHAR(5),
  metodoPago VARCHAR(5),
  formaPago VARCHAR(5),
  codigoPostal VARCHAR(10),
  codigoFacturacion VARCHAR(50),
  moneda INT NOT NULL DEFAULT 1,
  programacionCliente TINYINT NOT NULL DEFAULT 0,
  idDocumentoContpaq BIGINT NOT NULL DEFAULT 0
);

-- invoice sections (ConsultaComprobantes/ConsultaFacturas), their products, and the invoice control with its elements
CREATE TABLE seccion_factura (
  idSeccionFactura BIGINT PRIMARY KEY,
  elemento INT,
  idElemento BIGINT,
  numeroSeccion INT NOT NULL DEFAULT 0,
  serie VARCHAR(10),
  folio VARCHAR(20),
  monto DECIMAL(14,2) NOT NULL DEFAULT 0,
  idDocumentoContpaq BIGINT NOT NULL DEFAULT 0,
  timbrado INT NOT NULL DEFAULT 0,
  fechaCreacion DATETIME,
  usuarioCreacion VARCHAR(50)
);

CREATE TABLE producto_seccion_factura (
  idProductoSeccionFactura INT AUTO_INCREMENT PRIMARY KEY,
  idSeccionFactura BIGINT,
  idProducto BIGINT,
  cantidad DECIMAL(14,4) NOT NULL DEFAULT 0,
  precio DECIMAL(14,4) NOT NULL DEFAULT 0,
  iva DECIMAL(14,4) NOT NULL DEFAULT 0,
  total DECIMAL(14,4) NOT NULL DEFAULT 0,
  numeroSeccion INT NOT NULL DEFAULT 0,
  codigoInterno VARCHAR(50),
  descripcion VARCHAR(300),
  productoReferencia BIGINT NOT NULL DEFAULT 0,
  cantidadVenta DECIMAL(14,4) NOT NULL DEFAULT 0,
  considerar VARCHAR(10),
  consecutivoPromocion INT NOT NULL DEFAULT 0,
  idIncidenciaCliente BIGINT NOT NULL DEFAULT 0,
  idRemisionTicket BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE control_factura (
  idControlFactura BIGINT PRIMARY KEY,
  tipoElemento INT,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  codigoFacturacion VARCHAR(50)
);

CREATE TABLE control_factura_elemento (
  idControlFacturaElemento INT AUTO_INCREMENT PRIMARY KEY,
  idControlFactura BIGINT,
  idElemento BIGINT,
  folio VARCHAR(20),
  fechaElemento DATETIME,
  tipoElemento INT,
  codigoFacturacion VARCHAR(50),
  esPrincipal INT NOT NULL DEFAULT 0,
  monto DECIMAL(14,2) NOT NULL DEFAULT 0
);

-- remision: the sales notes (RepositorioRemision); the CFDI queries read consecutivo and fechaCreacion
CREATE TABLE remision (
  idRemision BIGINT NOT NULL PRIMARY KEY,
  numeroCotizacion INT NOT NULL DEFAULT 0,
  consecutivo INT NOT NULL DEFAULT 0,
  tipo INT NOT NULL DEFAULT 0,
  idCliente BIGINT NOT NULL DEFAULT 0,
  idDomicilio BIGINT NOT NULL DEFAULT 0,
  fechaEntrega DATETIME NOT NULL DEFAULT '0001-01-01',
  idSucursal BIGINT NOT NULL DEFAULT 0,
  recibe VARCHAR(150),
  estatus INT NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  parametro DOUBLE NOT NULL DEFAULT 0,
  envio DOUBLE NOT NULL DEFAULT 0,
  envioDomingo DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  impreso BOOLEAN NOT NULL DEFAULT 0,
  atiende VARCHAR(100),
  entrega DATETIME NOT NULL DEFAULT '0001-01-01',
  fechaPago DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioPago VARCHAR(50),
  sucursalPago BIGINT,
  motivoCancelacion VARCHAR(500),
  tipoCancelacion INT NOT NULL DEFAULT 0,
  llaveComprobante VARCHAR(100),
  esFrente BOOLEAN NOT NULL DEFAULT 0,
  fleteDomingo BOOLEAN NOT NULL DEFAULT 0,
  pagado BOOLEAN NOT NULL DEFAULT 0,
  envioExpress BOOLEAN NOT NULL DEFAULT 0,
  envioCredito BOOLEAN NOT NULL DEFAULT 0,
  mejoravit BOOLEAN NOT NULL DEFAULT 0,
  montosCeros BOOLEAN NOT NULL DEFAULT 0,
  numeroImpresion INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME NOT NULL DEFAULT '0001-01-01',
  comentarios VARCHAR(1000),
  esTransferencia BOOLEAN NOT NULL DEFAULT 0,
  equipoDeSeguridad BOOLEAN NOT NULL DEFAULT 0,
  canal INT NOT NULL DEFAULT 0
);

-- sales notes (remisiones), their flow and trips, deliveries (envíos), seal folder structure.
-- Dates read back with Convert.ToDateTime are NOT NULL (0001-01-01 when unset); flags read with bool.Parse are
-- BOOLEAN, flags read with .Equals("1") / int.Parse are plain TINYINT.

CREATE TABLE producto_remision (
  idProductoRemision INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idRemision BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  atipica BOOLEAN NOT NULL DEFAULT 0,
  consecutivoPromocion INT NOT NULL DEFAULT 0,
  idIncidenciaCliente BIGINT NOT NULL DEFAULT 0,
  precioCompra DOUBLE NOT NULL DEFAULT 0,
  idProductoPromocion BIGINT NOT NULL DEFAULT 0,
  descripcion VARCHAR(255)
);

-- products sent on each trip of a remision or transfer (idRemisionTraspaso)
CREATE TABLE producto_viaje_remision (
  idProductoViaje INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idRemisionTraspaso BIGINT NOT NULL,
  numeroViaje INT NOT NULL DEFAULT 1,
  idProductoRemision INT NOT NULL DEFAULT 0,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  cantidadEnviar DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  atipica BOOLEAN NOT NULL DEFAULT 0,
  consecutivoPromocion INT NOT NULL DEFAULT 0,
  idIncidenciaCliente BIGINT NOT NULL DEFAULT 0,
  precioCompra DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE comentario_remision (
  idComentarioRemision INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idRemision BIGINT NOT NULL,
  comentarios VARCHAR(1000),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01',
  elemento INT NOT NULL DEFAULT 0
);


CREATE TABLE estructura_carpetas (
  idEstructuraCarpetas INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  codigo VARCHAR(50),
  nombreCarpeta VARCHAR(255),
  nivel INT NOT NULL DEFAULT 0,
  porcentaje DOUBLE NOT NULL DEFAULT 0,
  padre VARCHAR(50),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01',
  consecutivo INT NOT NULL DEFAULT 0,
  permiteAgregar TINYINT NOT NULL DEFAULT 0,
  permiteModificar TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE estructura_sucursal (
  idEstructuraSucursal BIGINT NOT NULL PRIMARY KEY,
  codigo VARCHAR(50),
  nombreArchivoCarpeta VARCHAR(255),
  nivel INT NOT NULL DEFAULT 0,
  porcentaje DOUBLE NOT NULL DEFAULT 0,
  padre VARCHAR(50),
  rutaFisica VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01',
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01',
  consecutivo INT NOT NULL DEFAULT 0,
  tipoArchivo INT NOT NULL DEFAULT 0,
  permiteAgregar TINYINT NOT NULL DEFAULT 0,
  codigoPrincipal VARCHAR(50),
  permiteModificar TINYINT NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1
);

-- extra days worked (dia_extra); fechaNomina 0001-01-01 until paid
CREATE TABLE dia_extra (
  idDiaExtra BIGINT PRIMARY KEY,
  idEmpleado BIGINT,
  fechaDiaExtra DATE,
  monto BIGINT NOT NULL DEFAULT 0, -- read back with Int64.Parse
  idSucursal BIGINT,
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 1,
  fechaNomina DATETIME,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  fechaModificacion DATETIME,
  usuarioModificacion VARCHAR(50),
  usuarioCorte VARCHAR(50)
);

CREATE TABLE uso_interno (
  idUsoInterno BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL,
  idSucursal BIGINT NOT NULL,
  estatus INT NOT NULL DEFAULT 1,
  tipo INT NOT NULL DEFAULT 0,
  idArea BIGINT NOT NULL DEFAULT 0,
  solicita VARCHAR(100),
  autoriza VARCHAR(100),
  entrega VARCHAR(100),
  comentarios VARCHAR(500),
  comentariosEstatus VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE producto_uso_interno (
  idProductoUsoInterno INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idUsoInterno BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0
);

-- transfers (traspasos) of products and of uniforms and their flow, uniforms
CREATE TABLE traspaso (
  idTraspaso BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  numeroOrden INT NOT NULL DEFAULT 0,
  idSucursalOrigen BIGINT NOT NULL,
  idSucursalDestino BIGINT NOT NULL,
  estatus INT NOT NULL DEFAULT 1,
  descuento DOUBLE NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  impreso BOOLEAN NOT NULL DEFAULT 0,
  numeroImpresion INT NOT NULL DEFAULT 0,
  motivoCancelacion VARCHAR(255),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaEntrega DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  atendio VARCHAR(100),
  tipo INT NOT NULL DEFAULT 0,
  chofer BIGINT NOT NULL DEFAULT 0,
  idCamion BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE producto_traspaso (
  idProductoTraspaso INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idTraspaso BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  KEY (idTraspaso)
);

-- flujo_traspaso: one row a trip (numeroViaje) of a transfer; the transfers of uniforms keep theirs here too
CREATE TABLE flujo_traspaso (
  idTraspaso BIGINT NOT NULL,
  numeroViaje INT NOT NULL DEFAULT 1,
  estatus INT NOT NULL DEFAULT 0,
  fechaGuardado DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaImpreso DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioImpresion VARCHAR(50),
  impresora VARCHAR(100),
  fechaProceso DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioProceso VARCHAR(50),
  areaAsignada BIGINT NOT NULL DEFAULT 0,
  fechaCargando DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioCargando VARCHAR(50),
  fechaRuta DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioRuta VARCHAR(50),
  observacionSalida VARCHAR(255),
  chofer BIGINT NOT NULL DEFAULT -1,
  idCamion BIGINT NOT NULL DEFAULT -1,
  checador BIGINT NOT NULL DEFAULT -1,
  costoViaje DOUBLE NOT NULL DEFAULT 0,
  fechaEntregado DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioEntregado VARCHAR(50),
  observacionEntrega VARCHAR(255),
  fechaCancelado DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioCancelado VARCHAR(50),
  motivoCancelacion VARCHAR(255),
  fechaClienteLleva DATETIME,
  usuarioClienteLleva VARCHAR(50),
  fechaNoEntregado DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioNoEntregado VARCHAR(50),
  observacionNoEntregado VARCHAR(255),
  viajeCompleto INT NOT NULL DEFAULT 0,
  esFaltante INT NOT NULL DEFAULT 0,
  PRIMARY KEY (idTraspaso, numeroViaje)
);

CREATE TABLE uniforme (
  idUniforme BIGINT NOT NULL PRIMARY KEY,
  codigo VARCHAR(50) NOT NULL,
  descripcion VARCHAR(255),
  costo DOUBLE NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1,
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50),
  idProducto BIGINT NOT NULL DEFAULT 0,
  existencia DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE traspaso_uniforme (
  idTraspasoUniforme BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  numeroOrden INT NOT NULL DEFAULT 0,
  idSucursalOrigen BIGINT NOT NULL,
  idSucursalDestino BIGINT NOT NULL,
  estatus INT NOT NULL DEFAULT 1,
  descuento DOUBLE NOT NULL DEFAULT 0,
  monto DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  impreso BOOLEAN NOT NULL DEFAULT 0,
  numeroImpresion INT NOT NULL DEFAULT 0,
  motivoCancelacion VARCHAR(255),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaEntrega DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  atendio VARCHAR(100),
  chofer BIGINT NOT NULL DEFAULT 0,
  idCamion BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE uniforme_traspaso (
  idUniformeTraspaso INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idTraspasoUniforme BIGINT NOT NULL,
  idUniforme BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  iva DOUBLE NOT NULL DEFAULT 0,
  subtotal DOUBLE NOT NULL DEFAULT 0,
  descuento DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0,
  KEY (idTraspasoUniforme)
);

-- QR codes to validate per remision trip (tipo REMISION) and bank transfers to validate (tipo TRANSFERENCIA)
CREATE TABLE acceso_qr (
  idAccesoQr BIGINT AUTO_INCREMENT PRIMARY KEY,
  tipo VARCHAR(20) NOT NULL DEFAULT 'REMISION',
  idRemision BIGINT,
  consecutivo INT,
  numeroViaje INT,
  idSucursal BIGINT,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME,
  estatus INT NOT NULL DEFAULT 0
);

CREATE TABLE venta_atipica (
  idVentaAtipica BIGINT NOT NULL PRIMARY KEY,
  identificador INT NOT NULL,
  consecutivo INT NOT NULL,
  elemento INT NOT NULL DEFAULT 0,
  idElemento BIGINT NOT NULL DEFAULT 0,
  consecutivoElemento INT NOT NULL DEFAULT 0,
  fechaElemento DATETIME,
  idSucursal BIGINT,
  comentarios VARCHAR(500),
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME
);

-- RepositorioAjustesAlmacen (every stock movement, and the elements that already moved their stock)
CREATE TABLE ajustes_almacen (
  idAjusteAlmacen BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idProducto BIGINT NOT NULL DEFAULT 0,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  descripcion VARCHAR(255),
  idSucursal BIGINT NOT NULL DEFAULT 0,
  tipo INT NOT NULL DEFAULT 0,
  fecha DATETIME,
  origen INT NOT NULL DEFAULT 0,
  idUsuario BIGINT NOT NULL DEFAULT 0,
  idCatalogoMovimiento INT NOT NULL DEFAULT 0,
  idOrigen BIGINT NOT NULL DEFAULT 0,
  numeroOrigen INT NOT NULL DEFAULT 0,
  cantidadAnterior DOUBLE NOT NULL DEFAULT 0,
  cantidadPosterior DOUBLE NOT NULL DEFAULT 0,
  cantidadVenta DOUBLE NOT NULL DEFAULT 0,
  productoReferenciado BIGINT NOT NULL DEFAULT 0,
  identificador INT NOT NULL DEFAULT 0,
  consecutivo INT NOT NULL DEFAULT 0,
  KEY (identificador, idCatalogoMovimiento, idSucursal)
);

CREATE TABLE ajuste_almacen_elemento (
  idElemento BIGINT NOT NULL,
  tipoElemento INT NOT NULL,
  numeroViaje INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME
);

-- requisitions between branches and areas
CREATE TABLE requisicion (
  idRequisicion BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  origen INT NOT NULL DEFAULT 0,
  idOrigen BIGINT NOT NULL DEFAULT 0,
  consecutivoOrigen INT NOT NULL DEFAULT 0,
  fechaOrigen DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  idSucursalOrigen BIGINT NOT NULL DEFAULT 0,
  idAreaOrigen BIGINT NOT NULL DEFAULT 0,
  idSucursalDestino BIGINT NOT NULL DEFAULT 0,
  idAreaDestino BIGINT NOT NULL DEFAULT 0,
  solicita VARCHAR(100),
  fechaRequerida DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  estatus INT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  comentariosEstatus VARCHAR(500),
  idSucursal BIGINT NOT NULL,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50),
  numeroImpresion INT NOT NULL DEFAULT 0,
  chofer BIGINT NOT NULL DEFAULT 0,
  idCamion BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE producto_requisicion (
  idProductoRequisicion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idRequisicion BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  precio DOUBLE NOT NULL DEFAULT 0,
  cantidadOrigen DOUBLE NOT NULL DEFAULT 0,
  cantidadRequisicion DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  renglon INT NOT NULL DEFAULT 0,
  KEY (idRequisicion)
);

-- production of products from a base product
CREATE TABLE produccion (
  idProduccion BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  solicita VARCHAR(100),
  entrega VARCHAR(100),
  revisa VARCHAR(100),
  estatus INT NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  productoBase BIGINT NOT NULL,
  cantidadProductoBase DOUBLE NOT NULL DEFAULT 0,
  usuarioCancelacion VARCHAR(50),
  fechaCancelacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioCreacion VARCHAR(50),
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50)
);

CREATE TABLE producto_produccion (
  idProductoProduccion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idProduccion BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidadSolicitada DOUBLE NOT NULL DEFAULT 0,
  cantidadProducida DOUBLE NOT NULL DEFAULT 0,
  comentarios VARCHAR(500),
  KEY (idProduccion)
);

-- consumption of employees (discounted through the payroll), its weekly movements and its products
CREATE TABLE consumo (
  idConsumo BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL DEFAULT 0,
  idEmpleado BIGINT NOT NULL,
  codigoConcepto VARCHAR(3) NOT NULL,
  fechaConsumo DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaInicio DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaFin DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  monto DOUBLE NOT NULL DEFAULT 0,
  montoDescuento DOUBLE NOT NULL DEFAULT 0,
  montoRestante DOUBLE NOT NULL DEFAULT 0,
  tipoDescuento INT NOT NULL DEFAULT 0,
  periodoSemanas INT NOT NULL DEFAULT 0,
  periodoActual INT NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  autoriza VARCHAR(100),
  comentarios VARCHAR(500),
  estatus INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50),
  idEntidad BIGINT NOT NULL DEFAULT 0,
  usuarioCorte VARCHAR(50),
  fechaTerminado DATETIME,
  usuarioTerminado VARCHAR(50)
);

CREATE TABLE consumo_movimientos (
  idMovimientoConsumo BIGINT NOT NULL PRIMARY KEY,
  idConsumo BIGINT NOT NULL,
  montoInicial DOUBLE NOT NULL DEFAULT 0,
  montoCobrar DOUBLE NOT NULL DEFAULT 0,
  montoFinal DOUBLE NOT NULL DEFAULT 0,
  periodoInicial INT NOT NULL DEFAULT 0,
  periodoFinal INT NOT NULL DEFAULT 0,
  fechaInicial DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaFinal DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  descripcion VARCHAR(255),
  estatus INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  fechaModificacion DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
  usuarioModificacion VARCHAR(50),
  KEY (idConsumo)
);

CREATE TABLE consumo_productos (
  idProductoConsumo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idConsumo BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  precio DOUBLE NOT NULL DEFAULT 0,
  importe DOUBLE NOT NULL DEFAULT 0,
  codigoConcepto VARCHAR(3) NOT NULL DEFAULT '',
  KEY (idConsumo)
);

CREATE TABLE ajustes_taller (
  idAjusteTaller BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idRefaccion BIGINT NOT NULL,
  cantidad DOUBLE NOT NULL DEFAULT 0,
  descripcion VARCHAR(200),
  idSucursal BIGINT,
  tipo INT NOT NULL DEFAULT 0,
  fecha DATETIME,
  origen INT NOT NULL DEFAULT 0,
  idUsuario BIGINT,
  idCatalogoMovimiento INT NOT NULL DEFAULT 0,
  idOrigen BIGINT,
  numeroOrigen INT NOT NULL DEFAULT 0,
  cantidadAnterior DOUBLE NOT NULL DEFAULT 0,
  cantidadPosterior DOUBLE NOT NULL DEFAULT 0,
  cantidadVenta DOUBLE NOT NULL DEFAULT 0,
  identificador INT NOT NULL DEFAULT 0,
  consecutivo INT NOT NULL DEFAULT 0
);

CREATE TABLE material_daniado (
  idMaterialDaniado BIGINT NOT NULL PRIMARY KEY,
  consecutivo INT NOT NULL,
  origen INT NOT NULL DEFAULT 0,
  idOrigen BIGINT NOT NULL DEFAULT 0,
  consecutivoOrigen INT NOT NULL DEFAULT 0,
  fechaOrigen DATETIME,
  idSucursalOrigen BIGINT,
  idChofer BIGINT NOT NULL DEFAULT 0,
  estatus INT NOT NULL DEFAULT 1,
  comentarios VARCHAR(500),
  cliente VARCHAR(200),
  idSucursal BIGINT,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME,
  usuarioModificacion VARCHAR(50),
  fechaModificacion DATETIME
);

CREATE TABLE producto_material_daniado (
  idProductoMaterialDaniado INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idMaterialDaniado BIGINT NOT NULL,
  idProducto BIGINT NOT NULL,
  precio DOUBLE NOT NULL DEFAULT 0,
  cantidadOrigen DOUBLE NOT NULL DEFAULT 0,
  cantidadDaniada DOUBLE NOT NULL DEFAULT 0,
  idSucursal BIGINT,
  renglon INT NOT NULL DEFAULT 0
);

-- log of the moves (migrate / download) run between a branch and the central (RepositorioMovimientoSucursal)
CREATE TABLE movimiento_sucursal (
  idMovimientoSucursal BIGINT NOT NULL PRIMARY KEY,
  modoMovimiento INT NOT NULL DEFAULT 0,
  identificador INT NOT NULL DEFAULT 0,
  idSucursal BIGINT NOT NULL DEFAULT 0,
  fecha DATETIME NOT NULL DEFAULT '0001-01-01',
  registros INT NOT NULL DEFAULT 0,
  usuarioCreacion VARCHAR(50),
  fechaCreacion DATETIME NOT NULL DEFAULT '0001-01-01'
);

-- reportes (RepositorioReporte)
CREATE TABLE meta_area (
  idMetaArea INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idArea BIGINT NOT NULL,
  usuario VARCHAR(50) NOT NULL,
  tipoRelacion INT NOT NULL DEFAULT 1,
  meta DOUBLE NOT NULL DEFAULT 0,
  esExpress BOOLEAN NOT NULL DEFAULT 0
);
CREATE TABLE reporte_berel (
  idReporteBerel INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idSucursal BIGINT NOT NULL,
  fecha DATETIME,
  codigoInterno VARCHAR(50),
  descripcion VARCHAR(255),
  existencia DOUBLE NOT NULL DEFAULT 0
);
CREATE TABLE venta_berel (
  idVentaBerel INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  idSucursal BIGINT NOT NULL,
  fecha DATE,
  codigoInterno VARCHAR(50),
  descripcion VARCHAR(255),
  cantidad DOUBLE NOT NULL DEFAULT 0,
  total DOUBLE NOT NULL DEFAULT 0
);
CREATE TABLE registro_reporte_berel (
  fecha DATE NOT NULL PRIMARY KEY,
  fechaCreacion DATETIME
);
DELIMITER //
-- _Operacion 2: movimientos de taller (ajustes_taller, _idProducto = idRefaccion); otra: de almacén (ajustes_almacen). 0 en _tipo, _idCatalogoMovimiento o _idProducto = todos
CREATE PROCEDURE accionesReporteMovimientos(IN _Operacion INT, IN _FechaInicio DATE, IN _FechaFin DATE, IN _tipo INT, IN _idCatalogoMovimiento INT, IN _idProducto BIGINT, IN _idSucursal BIGINT)
BEGIN
  IF _Operacion = 2 THEN
    SELECT A.fecha, ifnull(C.descripcion,'') AS movimiento, A.tipo, R.codigo AS codigoInterno, R.descripcion, A.cantidad, A.cantidadAnterior, A.cantidadPosterior, A.origen, A.numeroOrigen, A.identificador, A.consecutivo
    FROM ajustes_taller A INNER JOIN refaccion R ON (R.idRefaccion=A.idRefaccion) LEFT JOIN catalogo_movimientos C ON (C.idCatalogoMovimiento=A.idCatalogoMovimiento)
    WHERE A.idSucursal=_idSucursal AND date(A.fecha) BETWEEN _FechaInicio AND _FechaFin AND (_tipo<=0 OR A.tipo=_tipo)
      AND (_idCatalogoMovimiento<=0 OR A.idCatalogoMovimiento=_idCatalogoMovimiento) AND (_idProducto<=0 OR A.idRefaccion=_idProducto) ORDER BY A.fecha;
  ELSE
    SELECT A.fecha, ifnull(C.descripcion,'') AS movimiento, A.tipo, P.codigoInterno, P.descripcion, A.cantidad, A.cantidadAnterior, A.cantidadPosterior, A.origen, A.numeroOrigen, A.identificador, A.consecutivo
    FROM ajustes_almacen A INNER JOIN producto P ON (P.idProducto=A.idProducto) LEFT JOIN catalogo_movimientos C ON (C.idCatalogoMovimiento=A.idCatalogoMovimiento)
    WHERE A.idSucursal=_idSucursal AND date(A.fecha) BETWEEN _FechaInicio AND _FechaFin AND (_tipo<=0 OR A.tipo=_tipo)
      AND (_idCatalogoMovimiento<=0 OR A.idCatalogoMovimiento=_idCatalogoMovimiento) AND (_idProducto<=0 OR A.idProducto=_idProducto) ORDER BY A.fecha;
  END IF;
END //
-- _Operacion 2: cobros por usuario y forma de pago; 7: entregas por chofer de las remisiones de _idSucursal, 8: de los frentes que atendió; otra: ventas por día (gráfica)
CREATE PROCEDURE accionesReportesVarios(IN _Operacion INT, IN _FechaInicio DATE, IN _FechaFin DATE, IN _idSucursal BIGINT)
BEGIN
  IF _Operacion = 2 THEN
    SELECT A.usuario, F.descripcion AS formaPago, count(*) AS cobros, sum(A.monto) AS monto FROM pago A INNER JOIN forma_pago F ON (F.idFormaPago=A.idFormaPago)
    WHERE A.idSucursal=_idSucursal AND A.estatus=0 AND date(A.fecha) BETWEEN _FechaInicio AND _FechaFin GROUP BY A.usuario, F.idFormaPago, F.descripcion ORDER BY A.usuario, F.descripcion;
  ELSEIF _Operacion IN (7,8) THEN
    SELECT if(_Operacion=7,'LOCAL','FRENTE') AS origen, F.chofer AS idChofer, trim(concat(ifnull(P.nombre,''),' ',ifnull(P.apellidoPaterno,''),' ',ifnull(P.apellidoMaterno,''))) AS chofer,
      count(*) AS entregas, sum(R.total) AS total
    FROM flujo_remision F INNER JOIN remision R ON (R.idRemision=F.idRemision) LEFT JOIN empleado E ON (E.idEmpleado=F.chofer) LEFT JOIN persona P ON (P.idPersona=E.idPersona)
    WHERE F.estatus=5 AND date(F.fechaEntregado) BETWEEN _FechaInicio AND _FechaFin
      AND ((_Operacion=7 AND R.esFrente=0 AND R.idSucursal=_idSucursal) OR (_Operacion=8 AND R.esFrente=1 AND F.idSucursalFrente=_idSucursal))
    GROUP BY F.chofer, chofer ORDER BY chofer;
  ELSE
    SELECT date(V.fecha) AS fecha, sum(V.elemento=2) AS tickets, sum(V.elemento=1) AS remisiones, sum(V.total) AS total
    FROM (SELECT fechaCreacion AS fecha, 2 AS elemento, monto AS total FROM ticket WHERE idSucursal=_idSucursal AND estatus<>4 AND date(fechaCreacion) BETWEEN _FechaInicio AND _FechaFin
      UNION ALL SELECT fechaCreacion, 1, total FROM remision WHERE idSucursal=_idSucursal AND estatus<>4 AND date(fechaCreacion) BETWEEN _FechaInicio AND _FechaFin) V
    GROUP BY date(V.fecha) ORDER BY fecha;
  END IF;
END //
DELIMITER ;
