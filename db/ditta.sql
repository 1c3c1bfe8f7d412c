-- The ERP tables of one company: the start script creates them once for each company,
-- with {DITTA} replaced by the company code (0001, 0002).
CREATE TABLE RIF_MOVIM{DITTA} (
  RIF_ANNO smallint NOT NULL, RIFSERIE int NOT NULL, RIFNUMMOV int NOT NULL,
  RIFDATAMOV datetime NULL, RIFTIPOMOV varchar(1) NULL, RIFCODCER varchar(10) NULL, RIFPPROV int NULL, RIFSTATOFIS int NULL,
  RIFUNMIS varchar(5) NULL, RIFQTAMOV decimal(18,3) NULL, RIFQTADEST decimal(18,3) NULL, RIFPRODUT int NULL, RIFINTERM int NULL,
  RIFCOMMERC int NULL, RIFDESTINA varchar(1) NULL, FORM_SERIE varchar(20) NULL, FORM_NUM int NULL, FORM_ANNO varchar(4) NULL,
  FORM_DATAMOV datetime NULL, MOV_NOTE text NULL, RIF_SMAL varchar(5) NULL, RIF_RECU varchar(5) NULL, cpccchk varchar(10) NULL,
  RIGA_REG int NULL, PAG_REG int NULL, ANNO_REG int NULL, RIF_DESTIN int NULL, RIF_DESTIN_IMPRIGA int NULL,
  RIF_DESTIN_IMPANR varchar(50) NULL, RIF_DESTIN_IMPAdt datetime NULL, RIF_PERI varchar(100) NULL, TRASP_DATA datetime NULL,
  TRASP_ORA int NULL, CONS_DATA datetime NULL, CONS_ORA int NULL, RIFPRODUT_R int NULL, PrelProdOld varchar(20) NULL,
  RIFTRASPORT int NULL, RIF_ATT varchar(50) NULL, ORI_URB varchar(1) NULL, PILE_ACC varchar(1) NULL, TRAT_PREV varchar(1) NULL,
  TG_MEZZO varchar(20) NULL, ESITO_TRASP varchar(1) NULL, DISCA_ANNO int NULL, DISCA_MAGMOV int NULL, DISCA_RIGA int NULL,
  RIF_CARICO varchar(255) NULL, FLG_MAN varchar(1) NULL, IMMAG_FORM varchar(255) NULL, DISCA_TIPO varchar(5) NULL,
  PDF_ATT varchar(255) NULL, DT_ATT datetime NULL, DT_4CP datetime NULL, INVIO_4CP varchar(1) NULL, VVFIR varchar(50) NULL,
  FLG_VVFIR varchar(1) NULL, RIF_QTSED decimal(18,3) NULL, RIF_QTLIQ decimal(18,3) NULL, TG_RIMOR varchar(20) NULL,
  VALIDO_DA datetime NULL, VALIDO_AL datetime NULL, RIF_ONU int NULL, RIF_GRIM varchar(20) NULL, RIN_ANNO int NULL,
  RIN_SERIE int NULL, RIN_NUMMOV int NULL, ANNO_PADRE int NULL, SERIE_PADRE int NULL, MOV_PADRE int NULL, GENERA varchar(1) NULL,
  RIF_REGISTRO int NULL, RIF_CHIMFIS varchar(255) NULL, ul_dv datetime NULL,
  ut_cv int NULL,
  RIF_PRODUL varchar(50) NULL,
  RE_INVIATO varchar(1) NULL, RE_TIPO varchar(1) NULL, RE_ANNO int NULL, RE_MOVRE int NULL, RE_GUID varchar(50) NULL,
  DATA_CRE datetime NULL, RE_STATO varchar(20) NULL,
  RE_XML varchar(1) NULL,
  RIFCAUREN varchar(5) NULL, RIFINTERM2 int NULL,
  RIFINTERM3 int NULL, RIFINTERM4 int NULL, RIFISODEST varchar(3) NULL, RIFISOIMP varchar(3) NULL,
  RE_TRANS bit(1) NULL,
  RE_TRANSTIPO varchar(5) NULL, RE_RESPINTA decimal(18,3) NULL, RE_UMRES varchar(5) NULL, RE_RESCAU varchar(50) NULL,
  RE_NOTARES varchar(500) NULL, RE_MOVIMENTO varchar(50) NULL,
  RE_PROGRES bigint NULL,
  RIFDESCER varchar(255) NULL,
  RENTRIFIR varchar(50) NULL, RIFTRALBO varchar(50) NULL,
  P_DENO varchar(100) NULL, P_COFI varchar(16) NULL, P_IVA varchar(16) NULL, P_INDI varchar(100) NULL, P_CAP varchar(10) NULL,
  P_CITTA varchar(60) NULL, P_PR varchar(2) NULL,
  RIFP_R_DENO varchar(100) NULL, RIFP_R_INDI varchar(100) NULL, RIFP_R_CAP varchar(10) NULL, RIFP_R_CITTA varchar(60) NULL, RIFP_R_PR varchar(2) NULL,
  T_DENO varchar(100) NULL, T_COFI varchar(16) NULL, T_IVA varchar(16) NULL, RAGDES varchar(100) NULL, D_COFI varchar(16) NULL, D_IVA varchar(16) NULL,
  I_DENO varchar(100) NULL, I_COFI varchar(16) NULL, I_IVA varchar(16) NULL, I_ALBO varchar(50) NULL,
  I_DENO2 varchar(100) NULL, I_COFI2 varchar(16) NULL, I_IVA2 varchar(16) NULL, I_ALBO2 varchar(50) NULL,
  I_DENO3 varchar(100) NULL, I_COFI3 varchar(16) NULL, I_IVA3 varchar(16) NULL, I_ALBO3 varchar(50) NULL,
  I_DENO4 varchar(100) NULL, I_COFI4 varchar(16) NULL, I_IVA4 varchar(16) NULL, I_ALBO4 varchar(50) NULL,
  C_DENO varchar(100) NULL, C_COFI varchar(16) NULL, C_IVA varchar(16) NULL, C_ALBO varchar(50) NULL,
  P_ISTATPROV int NULL, P_ISTATCOM int NULL, RIFP_R_IstatProv int NULL, RIFP_R_IstatComu int NULL,
  RIFISOEST_U varchar(3) NULL, RIFESTERO_U varchar(1) NULL, RIFISOEST varchar(3) NULL, RIFESTERO varchar(1) NULL,
  T_ESTERO varchar(1) NULL, T_ISOEST varchar(3) NULL,
  DETENTORE varchar(1) NULL,
  PRIMARY KEY (RIF_ANNO, RIFSERIE, RIFNUMMOV),
  KEY IX_RIF_MOVIM{DITTA}_GUID (RE_GUID));
CREATE TABLE RIFI_REGISTRINUMER{DITTA} (
  RIF_REGSERIE smallint NOT NULL,
  RIF_REGDESC varchar(100) NULL, RIF_Stmp_Anno int NULL, RIF_Stmp_Pag int NULL, RIF_Stmp_Riga int NULL,
  RIF_Stmp_Data datetime NULL, RIF_PagTot int NULL, RIF_UltPag int NULL, cpccchk varchar(10) NULL, RIF_TIPO varchar(5) NULL,
  MUD_ID varchar(20) NULL, ul_dv datetime NULL, ut_cv decimal(10,0) NULL, ESC_MUD varchar(1) NULL, RE_IDREG varchar(50) NULL,
  RE_UNILOC varchar(50) NULL, RE_MOD varchar(10) NULL, RE_CHIUSO varchar(1) NULL,
  FLG_CR varchar(1) NULL, FLG_PR varchar(1) NULL, FLG_RE varchar(1) NULL, FLG_SM varchar(1) NULL, FLG_TR varchar(1) NULL, FLG_IN varchar(1) NULL,
  RE_VIDIMA varchar(1) NULL, RE_STATO varchar(20) NULL, DT_CREATO datetime NULL, DT_CHIUSO datetime NULL, DT_MODIF datetime NULL,
  SMALTIMENTO varchar(1) NULL, RECUPERO varchar(1) NULL,
  RE_DIGESTVID varchar(100) NULL,
  RE_DTCREAZIONEVID varchar(40) NULL,
  Eliminato varchar(1) NULL,
  PRIMARY KEY (RIF_REGSERIE), KEY IX_RIFI_REGISTRINUMER{DITTA}_IDREG (RE_IDREG));
CREATE TABLE RE_UNILOC{DITTA} (
  N_ISCRI varchar(50) NOT NULL, NOME varchar(255) NULL, LEGALE varchar(1) NULL, INDIR varchar(255) NULL, N_CIV varchar(20) NULL,
  ID_COMU varchar(10) NULL, ID_PROV varchar(10) NULL, DT_ISCR datetime NULL, DT_CANC datetime NULL, CCIARI varchar(10) NULL,
  PROG_RI int NULL, CU_AOO varchar(50) NULL, CUU varchar(50) NULL,
  FLG_CR varchar(1) NULL, FLG_PR varchar(1) NULL, FLG_RE varchar(1) NULL, FLG_SM varchar(1) NULL, FLG_TR varchar(1) NULL, FLG_IN varchar(1) NULL,
  cpccchk varchar(10) NULL, ut_cv decimal(10,0) NULL, ul_dv datetime NULL,
  Eliminato varchar(1) NULL,
  PRIMARY KEY (N_ISCRI));
CREATE TABLE RENTRI_CICLI{DITTA} (
  Id varchar(50) NOT NULL, descrizione varchar(255) NULL, Registro int NULL,
  conservazione bit(1) NULL,
  digest_vidim varchar(100) NULL,
  ult_dt datetime NULL, DataCreazione varchar(40) NULL,
  PRIMARY KEY (Id));
CREATE TABLE RENTRI_RIF_DOC{DITTA} (
  id_ciclo varchar(50) NOT NULL, num_invio int NOT NULL, DigestValue varchar(100) NULL,
  DataCreazione varchar(40) NULL,
  ProgressivoDa bigint NULL, ProgressivoA bigint NULL, NumeroRegistrazioni bigint NULL, anno int NULL, registro int NULL,
  cpccchk varchar(10) NULL, NomeFile varchar(255) NULL, InConservazione varchar(1) NULL,
  PRIMARY KEY (id_ciclo, num_invio));
CREATE TABLE RENTRI_BLOCCHI{DITTA} (
  Blocco varchar(50) NOT NULL, Descrizione varchar(255) NULL, IscrizioneSito varchar(50) NULL, FIRVidimati int NULL,
  Attivo varchar(1) NULL, UltimoAgg datetime NULL,
  PRIMARY KEY (Blocco));
CREATE TABLE RENTRIFIR_GENERATI{DITTA} (
  Seriale varchar(50) NOT NULL, IDSoggetto int NULL, IDFIR varchar(50) NULL, Progressivo int NULL, DataRichiesta datetime NULL,
  UtenteRichiesta varchar(50) NULL, NomeCognomeRichiesta varchar(100) NULL, DenominazioneSoggetto varchar(255) NULL,
  CodiceFiscaleSoggetto varchar(16) NULL, cciaaNome varchar(100) NULL, IDMezzo int NULL, IDDip int NULL,
  NumeroChiamata int NULL, AnnoChiamata int NULL, NumeroIntervento int NULL, AnnoIntervento int NULL,
  NumeroMovimento int NULL, SerieMovimento int NULL, AnnoMovimento int NULL, Riga int NULL,
  Annullato varchar(1) NULL, Assegnato varchar(1) NULL, Stampato varchar(1) NULL, cpccchk varchar(10) NULL, ScanPDF varchar(255) NULL,
  PRIMARY KEY (Seriale));
CREATE TABLE RIF_LOGMOV{DITTA} (
  RIF_ANNO int NULL, RIFSERIE int NULL, RIFNUMMOV int NULL, ORDINE datetime NULL,
  OPERAZIONE varchar(255) NULL, UTENTE varchar(50) NULL, PROGRAMMA varchar(50) NULL,
  KEY IX_RIF_LOGMOV{DITTA} (RIF_ANNO, RIFSERIE, RIFNUMMOV));
CREATE TABLE RIF_SOGGETTI{DITTA} (
  RIFTIPOSOGG varchar(1) NOT NULL, RIFSOGGETTO int NOT NULL, RIFDENOMI varchar(100) NULL, RIFSOGGINDI varchar(100) NULL,
  RIFSOGGCAP varchar(10) NULL, RIFSOGGCITTA varchar(60) NULL, RIFSOGGPROV varchar(2) NULL, RIFSOGGCODFIS varchar(16) NULL,
  RIFSOGGPIVA varchar(16) NULL, RIFISCRALBO varchar(50) NULL, RIFTEL varchar(30) NULL, cpccchk varchar(10) NULL, OLDPROD int NULL,
  RIFPROV_ISTAT int NULL, RIFCOM_ISTAT int NULL, RIFPRIVATO varchar(1) NULL, RIFATECO int NULL, RIFORI varchar(1) NULL,
  RIFORICOD int NULL, RIFORIRIGA int NULL, RIFESTERO varchar(1) NULL, RIF_STATO varchar(50) NULL, MAIL_SOGG varchar(100) NULL,
  RIFINUNALBO varchar(50) NULL, RIFIDATALBO datetime NULL, INTE_FAT int NULL, ul_dv datetime NULL, ut_cv decimal(10,0) NULL,
  RIFISOEST varchar(3) NULL,
  PRIMARY KEY (RIFTIPOSOGG, RIFSOGGETTO));
CREATE TABLE RIF_SOGGETTI_UBIC{DITTA} (
  RIFTIPOSOGG varchar(1) NOT NULL, RIFSOGGETTO int NOT NULL, CPROWNUM int NOT NULL, INDI varchar(100) NULL, CITTA varchar(60) NULL,
  CAP varchar(10) NULL, PROV varchar(2) NULL, ISTAT_PROV int NULL, ISTAT_COMU int NULL, Note varchar(255) NULL, RIFORIRIGA int NULL,
  cpccchk varchar(10) NULL, MAIL_UBI varchar(100) NULL, DESUBI varchar(100) NULL, ul_dv datetime NULL, ut_cv decimal(10,0) NULL,
  RIFESTERO_U varchar(1) NULL, RIFISOEST_U varchar(3) NULL,
  PRIMARY KEY (RIFTIPOSOGG, RIFSOGGETTO, CPROWNUM));
CREATE TABLE RIF_DESTI{DITTA} (
  RIFDEST int NOT NULL, RIFDESDEST varchar(100) NULL, RIFCFSOG varchar(16) NULL, RIFISTAT_PR int NULL, RIFISTAT_COM int NULL,
  RIFVIA varchar(100) NULL, RIVCIVICO varchar(20) NULL, RIFCAP varchar(10) NULL, RIFNOTE varchar(255) NULL, RIFESTERO varchar(1) NULL,
  RIF_STATO varchar(50) NULL, TIPO_IMPIANTO varchar(50) NULL, cpccchk varchar(10) NULL, RIFDEST_TEL1 varchar(30) NULL,
  RIFDEST_TEL2 varchar(30) NULL, RIFDEST_FAX varchar(30) NULL, RIFDEST_PIVA varchar(16) NULL, RIFDEST_OLDCOD varchar(20) NULL,
  RIFINUNALBO varchar(50) NULL, RIFIDATALBO datetime NULL, RIFI_PREN varchar(50) NULL, RIFI_MAIL varchar(100) NULL,
  RIFI_MODE varchar(50) NULL, RIFI_TIPO varchar(50) NULL, RIFI_MODEL varchar(50) NULL, ul_dv datetime NULL, ut_cv decimal(10,0) NULL,
  RIFISOEST varchar(3) NULL,
  PRIMARY KEY (RIFDEST));
CREATE TABLE RIF_DESTIN_IMP{DITTA} (
  RDI_CODDEST int NOT NULL, CPROWNUM int NOT NULL, RDI_INDIR varchar(100) NULL, RDI_CAP varchar(10) NULL,
  RDI_istat_COM int NULL, RDI_istat_PROV int NULL, RDI_AUT_NR varchar(50) NULL, RDIAUTO varchar(10) NULL,
  PRIMARY KEY (RDI_CODDEST, CPROWNUM));
CREATE TABLE RIF_TIPODEST{DITTA} (RIFTIPO varchar(10) NOT NULL, RIFNOTA varchar(255) NULL, PRIMARY KEY (RIFTIPO));
CREATE TABLE CHIAMATE{DITTA} (
  ANNO int NOT NULL, NPROGR int NOT NULL,
  SOGGPRO int NULL,
  UBIVIA varchar(100) NULL, UBICAP varchar(10) NULL, UBICITTA varchar(60) NULL, UBIPROV varchar(2) NULL,
  INDICLI varchar(100) NULL, CAPCLI varchar(10) NULL, CITTACLI varchar(60) NULL, PROVCLI varchar(2) NULL,
  RAGSOCLI varchar(100) NULL, CFISCLI varchar(16) NULL,
  RIF_DEST int NULL, RIF_UBI int NULL,
  SOGGINTER int NULL, SOGGINTER2 int NULL, SOGGINTER3 int NULL, SOGGINTER4 int NULL,
  Camion_ASS int NULL, Rimor_ASS int NULL,
  RENTRI_PDF_PAG3 varchar(1) NULL, RENTRI_PDF_COPIE varchar(1) NULL,
  PRIMARY KEY (ANNO, NPROGR));
CREATE TABLE SERV_AGG_CHIA{DITTA} (
  ANNO int NOT NULL, NPROGR int NOT NULL, CPROWNUM int NOT NULL,
  RIFDESTINA varchar(1) NULL, RIF_SMAL varchar(5) NULL, RIF_RECU varchar(5) NULL,
  RIF_CER varchar(10) NULL, RIFSTATOFIS int NULL, RIF_PERI varchar(100) NULL,
  RENTRI_PROV varchar(5) NULL,
  PRIMARY KEY (ANNO, NPROGR, CPROWNUM));
CREATE TABLE INTERVENTI{DITTA} (
  ANNO int NOT NULL, NPREV int NOT NULL, CPROWNUM int NOT NULL,
  SOGGPRO int NULL, UBIVIA varchar(100) NULL, UBICAP varchar(10) NULL, UBICITTA varchar(60) NULL, UBIPROV varchar(2) NULL,
  INDICLI varchar(100) NULL, CAPCLI varchar(10) NULL, CITTACLI varchar(60) NULL, PROVCLI varchar(2) NULL,
  RAGSOCLI varchar(100) NULL, CFISCLI varchar(16) NULL, RIF_DEST int NULL, RIF_UBI int NULL,
  SOGGINTER int NULL, SOGGINTER2 int NULL, SOGGINTER3 int NULL, SOGGINTER4 int NULL,
  RIFDESTINA varchar(1) NULL, RIF_SMAL varchar(5) NULL, RIF_RECU varchar(5) NULL, RIF_CER varchar(10) NULL,
  RIFSTATOFIS int NULL, RIF_PERI varchar(100) NULL, RENTRI_PROV varchar(5) NULL,
  IDCamion int NULL, IdRimor int NULL,
  PRIMARY KEY (ANNO, NPREV, CPROWNUM));
CREATE TABLE CHIAMATE_SQUADRA{DITTA} (Anno int NOT NULL, NPROGR int NOT NULL, CPROWNUM int NOT NULL, DIPID int NULL, PRIMARY KEY (Anno, NPROGR, CPROWNUM));
CREATE TABLE INTERVENTI_SQUADRA{DITTA} (Anno int NOT NULL, NUMINT int NOT NULL, CPROWNUM int NOT NULL, DIPID int NULL, PRIMARY KEY (Anno, NUMINT, CPROWNUM));
CREATE TABLE RIFI_SQUADRA{DITTA} (ELE_ANNO int NOT NULL, ELE_SERIE int NOT NULL, ELE_NUMMOV int NOT NULL, CPROWNUM int NOT NULL, DIPID int NULL, PRIMARY KEY (ELE_ANNO, ELE_SERIE, ELE_NUMMOV, CPROWNUM));
CREATE TABLE Dipendenti{DITTA} (IdDip int NOT NULL, NOMCOG varchar(100) NULL, PRIMARY KEY (IdDip));
CREATE TABLE Camion{DITTA} (IdCamion int NOT NULL, Targa varchar(20) NULL, IdRimor int NULL, PRIMARY KEY (IdCamion));
