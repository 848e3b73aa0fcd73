-- Stand-in for the outside hospital information system's (HIS) database: only the tables and columns the program touches
-- on its HIS connection (CAUHINH SERVER_HIS/DATA_HIS), with a few made-up rows (no real people).
-- Readers and writers: HamDungChung.HoSoVaDanhMuc.cs XuatLaiXML_V6 (thanhtoanrv, xml130chocheckin <- dangky), XML_01_CHECKER.cs and
-- File_XML_To_DATABASE.cs (checkin_recall, or xml130chocheckin <- dangky when phien_ban_HIS = 6.0), Bao_Cao.cs (thanhtoanrv),
-- Sua_HS_HIS.cs (dangky, and the fix-up statements it builds: raviennt, dalam, thanhtoanct, thanhtoan, dmchitietdichvu,
-- dmdichvu, donthuoc, chandoankhambenh, khambenh, dmbenh, dangkynhapvien).

CREATE TABLE dangky (makcb nvarchar(50) NOT NULL PRIMARY KEY, hoten nvarchar(100) NULL, ngaydk datetime NULL, iddoituongkcb int NULL,
  ngayhen datetime NULL, trieuchung nvarchar(500) NULL);
CREATE TABLE dangkynhapvien (makcb nvarchar(50) NOT NULL, lydovaovien nvarchar(500) NULL);
CREATE TABLE thanhtoanrv (makcb nvarchar(50) NOT NULL, datt bit NULL, ngaytt datetime NULL, tongtienbhpt decimal(18,2) NULL,
  ngayxuatxml datetime NULL);
CREATE TABLE xml130chocheckin (makcb nvarchar(50) NULL, ngaycheckin datetime NULL, noicheckin int NULL);
CREATE TABLE checkin_recall (makcb nvarchar(50) NOT NULL, trangthai nvarchar(1) NULL);
CREATE TABLE raviennt (makcb nvarchar(50) NOT NULL, mahtr nvarchar(2) NULL, maloaikcb130 nvarchar(2) NULL, songaydieutri int NULL);
CREATE TABLE thanhtoan (sophieu nvarchar(20) NOT NULL PRIMARY KEY, makcb nvarchar(50) NULL, ngay datetime NULL, gio datetime NULL,
  ngayylenh datetime NULL);
CREATE TABLE thanhtoanct (idtt int NOT NULL PRIMARY KEY, sophieu nvarchar(20) NULL, mahh nvarchar(20) NULL);
CREATE TABLE dalam (idtt int NOT NULL, ngaygiobd datetime NULL);
CREATE TABLE dmchitietdichvu (mahh nvarchar(20) NOT NULL PRIMARY KEY, madv nvarchar(10) NULL);
CREATE TABLE dmdichvu (madv nvarchar(10) NOT NULL PRIMARY KEY);
CREATE TABLE donthuoc (sophieu nvarchar(20) NOT NULL, songaydung int NULL, songayuong int NULL);
CREATE TABLE khambenh (makb int NOT NULL PRIMARY KEY, makcb nvarchar(50) NULL);
CREATE TABLE chandoankhambenh (makb int NOT NULL, mabenh nvarchar(10) NULL, benhchinh bit NULL);
CREATE TABLE dmbenh (mabenh nvarchar(10) NOT NULL PRIMARY KEY, tenbenh nvarchar(255) NULL);

INSERT INTO dangky (makcb, hoten, ngaydk, iddoituongkcb, ngayhen, trieuchung) VALUES
  ('KCB0001', N'Bệnh Nhân Thử Một', '2025-03-10T08:00:00', 1, '2025-03-17T08:00:00', N'Sốt, đau họng'),
  ('KCB0002', N'Bệnh Nhân Thử Hai', '2025-03-11T09:30:00', 3, '2025-03-25T08:00:00', N'');
INSERT INTO dangkynhapvien (makcb, lydovaovien) VALUES ('KCB0002', N'');
INSERT INTO thanhtoanrv (makcb, datt, ngaytt, tongtienbhpt, ngayxuatxml) VALUES
  ('KCB0001', 1, '2025-03-10T10:15:00', 152000.00, '2025-03-10T10:20:00'),
  ('KCB0002', 1, '2025-03-15T14:00:00', 1840500.00, NULL);
INSERT INTO checkin_recall (makcb, trangthai) VALUES ('KCB0001', '1'), ('KCB0002', '1');
INSERT INTO raviennt (makcb, mahtr, maloaikcb130, songaydieutri) VALUES ('KCB0002', '01', '03', 4);
INSERT INTO thanhtoan (sophieu, makcb, ngay, gio, ngayylenh) VALUES
  ('CLS0001', 'KCB0001', '2025-03-10T00:00:00', '1900-01-01T08:40:00', '2025-03-10T08:30:00'),
  ('DT0001', 'KCB0001', '2025-03-10T00:00:00', '1900-01-01T09:00:00', '2025-03-10T09:10:00');
INSERT INTO thanhtoanct (idtt, sophieu, mahh) VALUES (1, 'CLS0001', 'DV0001');
INSERT INTO dalam (idtt, ngaygiobd) VALUES (1, '2025-03-10T08:35:00');
INSERT INTO dmchitietdichvu (mahh, madv) VALUES ('DV0001', '16');
INSERT INTO dmdichvu (madv) VALUES ('16'), ('17');
INSERT INTO donthuoc (sophieu, songaydung, songayuong) VALUES ('DT0001', NULL, NULL);
INSERT INTO khambenh (makb, makcb) VALUES (1, 'KCB0001'), (2, 'KCB0002');
INSERT INTO chandoankhambenh (makb, mabenh, benhchinh) VALUES (1, 'J02', 1), (2, 'K29', 1);
INSERT INTO dmbenh (mabenh, tenbenh) VALUES ('J02', N'Viêm họng cấp'), ('K29', N'Viêm dạ dày và tá tràng');
