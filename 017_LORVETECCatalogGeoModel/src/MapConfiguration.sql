-- Tables of a map catalogue database, as cMapConfiguration.LoadInfo(connection) reads them
-- (cMapAliases, _cCfgContext, cMapFeatures, cMapFeature.LoadViews, _cCfgThValuer, cMapObjects,
-- cMapLayer). Nullable text columns read as empty; NULL in IDlabel/IDzdthem/IDvlthem means no theme.
-- OutlineStyle is read as a byte (unsigned).

CREATE TABLE tblGralAlias (ID INT NOT NULL, Name VARCHAR(64), Value VARCHAR(255));

CREATE TABLE tblGralStyles (ID INT NOT NULL, IDstyle INT NOT NULL);

CREATE TABLE tblGralLabels (ID INT NOT NULL, Name VARCHAR(64), FontName VARCHAR(64), TextField VARCHAR(64),
  FontField VARCHAR(64), HeightField VARCHAR(64), RotationField VARCHAR(64));

CREATE TABLE tblGralThematicZDepths (ID INT NOT NULL, Name VARCHAR(64), DepthField VARCHAR(64),
  DefHeight DOUBLE PRECISION, DefOffset DOUBLE PRECISION);

-- One row per class of a value theme; all rows of a theme share its ID, in IDOrder.
CREATE TABLE tblGralThematicValues (ID INT NOT NULL, IDOrder INT NOT NULL, ThType INT NOT NULL, Name VARCHAR(64),
  Field VARCHAR(64), Value VARCHAR(64), Description VARCHAR(255), style INT NOT NULL, Color INT NOT NULL,
  Width INT NOT NULL, FillColor INT NOT NULL, Outline INT NOT NULL, OutlineStyle TINYINT UNSIGNED, TextureFile VARCHAR(255),
  TextureFactor DOUBLE PRECISION);

-- Name is the layer's path from the root ("Base\Roads"); the row with ID 0 is the root.
CREATE TABLE tblLayers (ID INT NOT NULL, IC INT NOT NULL, UserLevel INT NOT NULL, Name VARCHAR(255),
  NameLC VARCHAR(255), Description VARCHAR(255), RootDir VARCHAR(255), ZOrder INT NOT NULL,
  IniXlow DOUBLE PRECISION NOT NULL, IniYlow DOUBLE PRECISION NOT NULL, IniXhigh DOUBLE PRECISION NOT NULL,
  IniYhigh DOUBLE PRECISION NOT NULL, IsAView INT, IsIniVisible INT);

CREATE TABLE tblObjects (ID INT NOT NULL, Name VARCHAR(255), Description VARCHAR(255), IsIniVisible INT);

CREATE TABLE tblLayersToObjects (IDlayer INT NOT NULL, IDobject INT NOT NULL);

-- Name is the data source, relative to the layer's RootDir; IDtype is a cMapFeature.eFeatureTypes.
CREATE TABLE tblFeatures (ID INT NOT NULL, IDobject INT NOT NULL, IDtype INT NOT NULL, Name VARCHAR(255),
  NameFC VARCHAR(255), Description VARCHAR(255), ZOrder INT NOT NULL, IsIniVisible INT NOT NULL,
  RelLkDatabase VARCHAR(255), RelIxDatabase VARCHAR(255), RelTableName VARCHAR(64), RelFieldName VARCHAR(64));

CREATE TABLE tblFeaturesToViews (IDfeature INT NOT NULL, MinScale INT NOT NULL, MaxScale INT NOT NULL,
  style INT NOT NULL, Color INT NOT NULL, Width INT NOT NULL, ShowInPanning INT NOT NULL, FillColor INT,
  Outline INT, OutlineStyle TINYINT UNSIGNED, TextureFile VARCHAR(255), TextureFactor DOUBLE PRECISION,
  IDlabel INT, LabelSize DOUBLE PRECISION, LabelColor INT, LabelTChar INT, IDzdthem INT, IDvlthem INT);
