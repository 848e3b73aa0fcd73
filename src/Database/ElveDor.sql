-- The program's own database ("130"): tables the code uses that ObsaVio/CapNhat.cs does not create, plus the
-- settings rows it expects. CapNhat runs at start, creates its own tables (DM_DVHC, DM_TAI_KHOAN_BH,
-- DS_THE_BHYT_CHECKIN, DS_HS_OK, TRANG_THAI_KIEM_TRA, CHAM_CONG, DM_MA_BENH_SU_DUNG, DM_DICH_VU_SU_DUNG, DM_TT_CAP_NHAT,
-- DM_PHAN_LOAI_BAT_LOI, DM_BENH_ICD10, PTTT_Da_Lam_yyyy_MM), adds columns and alters the tables below, so these must exist first.
-- LOG_GUI_XML and DS_HS_DA_KT are made here too: CapNhat would make them without the ID / Checkin_BH, Checkin_VP, Loai_KCB
-- columns the code uses. No licence or unlock key rows (ma_khoa_phan_mem, ma_mo_khoa_phan_mem) are given.

-- Settings; the settings grid saves through SqlCommandBuilder, which needs the key ID.
CREATE TABLE CAUHINH (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, nhom_tl nvarchar(50) NULL, ten_cau_hinh nvarchar(100) NULL,
  cau_hinh nvarchar(500) NULL, dien_giai nvarchar(max) NULL, vitri nvarchar(10) NULL, ngay_tao nvarchar(30) NULL, Hide nvarchar(5) NULL,
  loai_tl nvarchar(50) NULL, ghi_chu nvarchar(max) NULL, bat_buoc nvarchar(20) NULL);

-- Claim files waiting to be checked or sent, and the send log.
CREATE TABLE XML_LIST (MA_LK nvarchar(50) NULL, FILE_NAME nvarchar(500) NULL, LOAI_HS nvarchar(20) NULL, NOIDUNGFILE nvarchar(max) NULL,
  NGAY_KIEM_TRA nvarchar(20) NULL, NGAY_TT nvarchar(20) NULL, DOI_TUONG nvarchar(50) NULL, ID_CPU nvarchar(50) NULL, maKetQua nvarchar(100) NULL,
  thongDiep nvarchar(max) NULL, maGiaoDich nvarchar(max) NULL, thoiGianTiepNhan nvarchar(50) NULL, LOI_GUI_XML nvarchar(max) NULL);
CREATE TABLE LOG_GUI_XML (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MA_LK nvarchar(50) NULL, MA_GIAO_DICH nvarchar(100) NULL,
  LOAI_HS nvarchar(10) NULL, FILE_NAME nvarchar(500) NULL, NGAY_GUI nvarchar(12) NULL, NGAY_LUU nvarchar(16) NULL,
  MA_THE_BHYT nvarchar(20) NULL, NGAY_THANH_TOAN nvarchar(20) NULL);

-- Check state and results. Log_loi_XML holds one row per XML table ('0' = check-in, '1'..'15'); the checkers only UPDATE it.
CREATE TABLE Log_loi_XML (XML nvarchar(5) NOT NULL, MA_LK nvarchar(50) NULL, LOI nvarchar(max) NULL, SO_LOI nvarchar(20) NULL,
  TRANG_THAI nvarchar(20) NULL, DONE nvarchar(1) NULL);
CREATE TABLE DS_HS_LOI (MA_LK nvarchar(50) NULL, NGAY nvarchar(20) NULL, LOI nvarchar(max) NULL, NGAY_RV nvarchar(20) NULL,
  khoa nvarchar(200) NULL, LOAI_HS nvarchar(20) NULL, SO_LOI int NULL, ngay_bo_loi nvarchar(30) NULL);
CREATE TABLE DS_HS_DA_KT (MA_LK nvarchar(50) NULL, Checkin_BH nvarchar(20) NULL, Checkin_VP nvarchar(20) NULL, Loai_KCB nvarchar(200) NULL,
  NGAY_VAO_NOI_TRU nvarchar(500) NULL, ngaygio_kiem_tra datetime NULL);
CREATE TABLE DS_GIUONG_DA_KE (MA_LK nvarchar(50) NULL, MA_KHOA nvarchar(50) NULL, MA_GIUONG nvarchar(50) NULL, NGAY_YL nvarchar(12) NULL,
  NGAY_TH_YL nvarchar(12) NULL, NGAY_KQ nvarchar(12) NULL, MA_NHOM nvarchar(2) NULL);
CREATE TABLE Lich_kham_BS (MA_LK nvarchar(50) NULL, MA_CCHN nvarchar(50) NULL, ngaygiobdkham nvarchar(20) NULL, ngaygioktkham nvarchar(20) NULL,
  ngaygiokedon nvarchar(20) NULL, MA_LOAI_KCB nvarchar(2) NULL, HO_TEN_BN nvarchar(50) NULL);
CREATE TABLE Log_Checkin_Theo_Ngay (Ngay nvarchar(8) NULL, SoLuong int NULL);

-- Summary rows (XML1 fields as text) for the 3360 report, check-in and XML1 copies read by the forms.
CREATE TABLE DS_3360 (stt int IDENTITY(1,1) NOT NULL, MA_BN nvarchar(50) NULL, HO_TEN nvarchar(255) NULL, NGAY_SINH nvarchar(12) NULL,
  GIOI_TINH nvarchar(1) NULL, DIA_CHI nvarchar(1024) NULL, MA_THE nvarchar(255) NULL, MA_DKBD nvarchar(255) NULL, GT_THE_TU nvarchar(255) NULL,
  GT_THE_DEN nvarchar(255) NULL, MA_BENH nvarchar(100) NULL, MA_BENHKHAC nvarchar(255) NULL, MA_LYDO_VVIEN nvarchar(10) NULL,
  MA_NOI_CHUYEN nvarchar(10) NULL, NGAY_VAO nvarchar(12) NULL, NGAY_RA nvarchar(12) NULL, SO_NGAY_DTRI nvarchar(10) NULL,
  KET_QUA_DTRI nvarchar(2) NULL, TINH_TRANG_RV nvarchar(2) NULL, NGAY_TTOAN nvarchar(12) NULL, T_TONGCHI nvarchar(30) NULL,
  T_XN nvarchar(30) NULL, T_CDHA nvarchar(30) NULL, T_THUOC nvarchar(30) NULL, T_MAU nvarchar(30) NULL, T_PTTT nvarchar(30) NULL,
  T_VTYT nvarchar(30) NULL, T_DVKT_TYLE nvarchar(30) NULL, T_THUOC_TYLE nvarchar(30) NULL, T_VTYT_TYLE nvarchar(30) NULL,
  T_KHAM nvarchar(30) NULL, T_GIUONG nvarchar(30) NULL, T_VCHUYEN nvarchar(30) NULL, T_BNTT nvarchar(30) NULL, T_BHTT nvarchar(30) NULL,
  T_NGOAIDS nvarchar(30) NULL, MA_KHOA nvarchar(50) NULL, NAM_QT nvarchar(4) NULL, THANG_QT nvarchar(2) NULL, MA_KHUVUC nvarchar(2) NULL,
  MA_LOAIKCB nvarchar(2) NULL, MA_CSKCB nvarchar(10) NULL, T_NGUONKHAC nvarchar(30) NULL, Oxy nvarchar(30) NULL, T_DICHLOC nvarchar(30) NULL,
  T_THUOC_UNG_THU nvarchar(30) NULL);
CREATE TABLE XML_3360 (MA_LK nvarchar(50) NULL, ma_the nvarchar(255) NULL, HO_TEN nvarchar(255) NULL, NGAY_SINH nvarchar(12) NULL,
  GIOI_TINH nvarchar(1) NULL, MA_DKBD nvarchar(255) NULL, GT_THE_TU nvarchar(255) NULL, GT_THE_DEN nvarchar(255) NULL,
  NGAY_VAO nvarchar(12) NULL, NGAY_RA nvarchar(12) NULL, NGAY_TTOAN nvarchar(12) NULL, ketqua nvarchar(max) NULL);
CREATE TABLE XML_Checkin (MA_LK nvarchar(50) NULL, HO_TEN nvarchar(255) NULL, SO_CCCD nvarchar(15) NULL, NGAY_SINH nvarchar(12) NULL,
  GIOI_TINH nvarchar(1) NULL, MA_THE_BHYT nvarchar(255) NULL, MA_DKBD nvarchar(255) NULL, GT_THE_TU nvarchar(255) NULL,
  GT_THE_DEN nvarchar(255) NULL, MA_DOITUONG_KCB nvarchar(10) NULL, NGAY_VAO nvarchar(12) NULL, MA_CSKCB nvarchar(10) NULL);
CREATE TABLE XML01 (MA_DOITUONG_KCB nvarchar(10) NULL);

-- Catalogues mapped on the insurance gateway (filled by NapDanhMuc from Excel). CapNhat's SET_PRIMARY_KEY wants a key on
-- DM_THIET_BI_AX, DM_THUOC_AX, DM_NHAN_VIEN, DM_DICH_VU_AX (it drops and re-adds ID otherwise); ID comes from the sheet.
CREATE TABLE DM_DICH_VU_AX (ID bigint NOT NULL PRIMARY KEY, STT nvarchar(50) NULL, MA_DICH_VU nvarchar(50) NULL, TEN_DICH_VU nvarchar(1024) NULL,
  DON_GIA nvarchar(50) NULL, DON_GIA_01 nvarchar(50) NULL, DON_GIA_02 nvarchar(50) NULL, GIA_TT23 nvarchar(50) NULL, TEN_TT23 nvarchar(max) NULL,
  QUY_TRINH nvarchar(255) NULL, CSKCB_CGKT nvarchar(255) NULL, CSKCB_CLS nvarchar(255) NULL, TUNGAY nvarchar(50) NULL, DENNGAY nvarchar(50) NULL);
CREATE TABLE DM_THUOC_AX (ID int NOT NULL PRIMARY KEY, STT nvarchar(50) NULL, MA_THUOC nvarchar(255) NULL, TEN_HOAT_CHAT nvarchar(1024) NULL,
  TEN_THUOC nvarchar(1024) NULL, DON_VI_TINH nvarchar(50) NULL, HAM_LUONG nvarchar(1024) NULL, DUONG_DUNG nvarchar(255) NULL,
  MA_DUONG_DUNG nvarchar(50) NULL, DANG_BAO_CHE nvarchar(255) NULL, SO_DANG_KY nvarchar(1000) NULL, SO_LUONG nvarchar(50) NULL,
  DON_GIA nvarchar(50) NULL, DON_GIA_BH nvarchar(50) NULL, QUY_CACH nvarchar(500) NULL, NHA_SX nvarchar(500) NULL, NUOC_SX nvarchar(255) NULL,
  NHA_THAU nvarchar(500) NULL, TT_THAU nvarchar(255) NULL, TU_NGAY nvarchar(50) NULL, DEN_NGAY nvarchar(50) NULL, MA_CSKCB nvarchar(50) NULL,
  LOAI_THUOC nvarchar(50) NULL, TEN_LOAI_THUOC nvarchar(100) NULL, LOAI_THAU nvarchar(50) NULL, HT_THAU nvarchar(50) NULL, MA_DVKT nvarchar(50) NULL,
  TCCL nvarchar(50) NULL, BO_PHAN_VT nvarchar(255) NULL, TEN_KHOA_HOC nvarchar(255) NULL, NGUON_GOC nvarchar(255) NULL,
  PP_CHEBIEN nvarchar(255) NULL, MA_DL_NHAP nvarchar(50) NULL, MA_DL_CB nvarchar(50) NULL, TLHH_CB nvarchar(50) NULL, TLHH_BQ nvarchar(50) NULL,
  DENNGAY nvarchar(50) NULL, MA_BENH_CAM nvarchar(max) NULL, MA_BENH_YEU_CAU nvarchar(max) NULL);
CREATE TABLE DM_VAT_TU_AX (ID int NULL, STT nvarchar(50) NULL, MA_VAT_TU nvarchar(255) NULL, NHOM_VAT_TU nvarchar(50) NULL,
  TEN_VAT_TU nvarchar(1024) NULL, MA_HIEU nvarchar(500) NULL, QUY_CACH nvarchar(500) NULL, HANG_SX nvarchar(500) NULL, NUOC_SX nvarchar(255) NULL,
  DON_VI_TINH nvarchar(50) NULL, DON_GIA nvarchar(50) NULL, DON_GIA_BH nvarchar(50) NULL, TYLE_TT_BH nvarchar(50) NULL, SO_LUONG nvarchar(50) NULL,
  DINH_MUC nvarchar(50) NULL, NHA_THAU nvarchar(500) NULL, TT_THAU nvarchar(255) NULL, TU_NGAY nvarchar(50) NULL, DEN_NGAY_HD nvarchar(50) NULL,
  MA_CSKCB nvarchar(50) NULL, LOAI_THAU nvarchar(50) NULL, TEN_LOAI_THAU nvarchar(100) NULL, HT_THAU nvarchar(50) NULL,
  TEN_HT_THAU nvarchar(100) NULL, DENNGAY nvarchar(50) NULL);
CREATE TABLE DM_THIET_BI_AX (ID int NOT NULL PRIMARY KEY, STT nvarchar(50) NULL, TEN_TB nvarchar(500) NULL, KY_HIEU nvarchar(255) NULL,
  CONGTY_SX nvarchar(500) NULL, NUOC_SX nvarchar(255) NULL, NAM_SX nvarchar(50) NULL, NAM_SD nvarchar(50) NULL, MA_MAY nvarchar(255) NULL,
  SO_LUU_HANH nvarchar(255) NULL, HD_TU nvarchar(50) NULL, HD_DEN nvarchar(50) NULL, TU_NGAY nvarchar(50) NULL, DEN_NGAY nvarchar(50) NULL);
CREATE TABLE DM_Nhan_Vien (ID int NOT NULL PRIMARY KEY, STT nvarchar(50) NULL, MA_LOAI_KCB nvarchar(50) NULL, MA_KHOA nvarchar(50) NULL,
  TEN_KHOA nvarchar(100) NULL, MA_BHXH nvarchar(50) NULL, HO_TEN nvarchar(255) NULL, GIOI_TINH nvarchar(10) NULL, CHUCDANH_NN nvarchar(50) NULL,
  VI_TRI nvarchar(50) NULL, MACCHN nvarchar(50) NULL, NGAYCAP_CCHN nvarchar(50) NULL, NOICAP_CCHN nvarchar(255) NULL, PHAMVI_CM nvarchar(max) NULL,
  PHAMVI_CMBS nvarchar(max) NULL, DVKT_KHAC nvarchar(max) NULL, VB_PHANCONG nvarchar(max) NULL, THOIGIAN_DK nvarchar(255) NULL,
  THOIGIAN_NGAY nvarchar(255) NULL, THOIGIAN_TUAN nvarchar(max) NULL, CSKCB_KHAC nvarchar(255) NULL, CSKCB_CGKT nvarchar(255) NULL,
  QD_CGKT nvarchar(255) NULL, TU_NGAY nvarchar(50) NULL, DEN_NGAY nvarchar(50) NULL, NGAY_XIN_NGHI nvarchar(max) NULL,
  DV_NGOAI_PVCM nvarchar(max) NULL);
CREATE TABLE DM_KHOA_AX (STT nvarchar(50) NULL, MA nvarchar(50) NULL, TEN nvarchar(255) NULL);
CREATE TABLE DM_MAU_CHE_PHAM (STT nvarchar(50) NULL, MA nvarchar(50) NULL, TEN nvarchar(255) NULL, THETICH nvarchar(50) NULL,
  GIATOIDA nvarchar(50) NULL, GIA_XML nvarchar(50) NULL);

-- Other catalogues the checkers read.
CREATE TABLE DM_Nghe (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Ma_cap_5 nvarchar(10) NULL);
CREATE TABLE DM_QUOC_GIA (MA_QUOC_GIA nvarchar(10) NULL);
CREATE TABLE DM_LOAI_KCB (MA_LOAI_KCB nvarchar(2) NULL, DIEN_GIAI nvarchar(500) NULL, TEN_LOAI_KCB nvarchar(500) NULL);
CREATE TABLE DM_TT39 (MA_DV nvarchar(50) NULL, MN_5937 nvarchar(10) NULL);
CREATE TABLE DM_PHAC_DO_DIEU_TRI_HIV_AIDS (MA_PHAC_DO nvarchar(50) NULL);
CREATE TABLE DS_DV_CHO_PHEP_TRUNG (MA_DV nvarchar(50) NULL, PHAN_LOAI nvarchar(10) NULL, SO_NGUOI_THUC_HIEN nvarchar(10) NULL,
  THOI_GIAN_LAM nvarchar(10) NULL, TOAN_THOI_GIAN nvarchar(10) NULL);

INSERT INTO Log_loi_XML (XML, MA_LK, LOI, SO_LOI, TRANG_THAI) VALUES ('0','','','',''), ('1','','','',''), ('2','','','',''),
  ('3','','','',''), ('4','','','',''), ('5','','','',''), ('6','','','',''), ('7','','','',''), ('8','','','',''), ('9','','','',''),
  ('10','','','',''), ('11','','','',''), ('12','','','',''), ('13','','','',''), ('14','','','',''), ('15','','','','');

-- Settings at the positions CapNhat expects: it adds the 'Hệ thống' rows 18-31 whose vitri is free, so the ones given here
-- (19, 21, 22, 29) and 06/08 carry the same names it uses. The HIS connection points at the local stand-in database HIS;
-- folders are relative to the program folder; the gateway account is the made-up one in stubs/WebServer/data/accounts.json.
INSERT INTO CAUHINH (nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc) VALUES
  (N'Hệ thống', 'SERVER_HIS', '127.0.0.1', N'Máy chủ HIS', '01', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'DATA_HIS', 'HIS', N'Tên dữ liệu HIS', '02', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'USERNAME_HIS', 'sa', N'Tài khoản đăng nhập HIS', '03', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'PASSWORD_HIS', 'sa', N'Mật khẩu đăng nhập HIS', '04', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'THU_MUC_CHECKIN_HIS', 'XML_HIS\CHECKIN\', N'Thư mục chứa file XML Checkin do HIS xuất ra', '05', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'THU_MUC_CHECKIN_VAS', 'XML_VAS\CHECKIN\', N'Thư mục chứa file XML Checkin cho VAS gửi lên cổng giám định', '06', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'THU_MUC_CHECKOUT_HIS', 'XML_HIS\CHECKOUT\', N'Thư mục chứa file XML Checkout do HIS xuất ra', '07', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'THU_MUC_CHECKOUT_VAS', 'XML_VAS\CHECKOUT\', N'Thư mục chứa file XML Checkout cho VAS gửi lên cổng giám định', '08', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'phien_ban_HIS', '6.0', N'Phiên bản HIS (3.0, 6.0, Khác)', '09', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'ten_dang_nhap_cong', '79999_BV', N'Tài khoản đăng nhập cổng giám định BHYT', '10', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'mat_khau_dang_nhap_cong', 'MatKhau@123', N'Mật khẩu đăng nhập cổng giám định BHYT', '11', '2024/07/01 00:00', '0', 'HeThong', '', '1'),
  (N'Hệ thống', 'Tu_dong_chay', '1', N'Tự động chạy phần mềm khi mở phần mềm (1 là có)', '19', '2024/08/09 15:15', '0', 'HeThong', '', '0'),
  (N'Hệ thống', 'Gui_HS_qua_WEB_SERVICE', '0', N'Gửi hồ sơ qua Web Service (0 không gửi, 1 gửi khi tiếp nhận, 2 gửi khi không lỗi ($), 3 gửi khi không lỗi)', '21', '2024/08/25 07:00', '0', 'HeThong', '', '0'),
  (N'Hệ thống', 'Kiem_Tra_TT_The_BHYT', '0', N'Kiểm tra thông tin thẻ BHYT (1 khi Checkin, 2 khi Checkout, 3 cả hai)', '22', '2024/08/29 11:00', '0', 'HeThong', '', '0'),
  (N'Hệ thống', 'Kiem_tra_MA_TTDV', '1', N'Kiểm tra mã thủ trưởng đơn vị trong danh mục nhân viên (1 là có)', '29', '2024/07/01 00:00', '0', 'HeThong', '', '0'),
  (N'XML 01', 'Kiem_tra_MA_BS_XML1', '1', N'Kiểm tra mã bác sĩ trong danh mục nhân viên (1 là có)', '001', '2024-07-10 10:26:00.000', '0', 'PhamMem', '', '0'),
  (N'XML 04', 'Kiem_tra_MA_CHI_SO_XML4', '1', N'Bắt lỗi MA_CHI_SO trống (1 là có)', '01', '2024/07/01 00:00', '0', 'PhamMem', '', '0'),
  (N'XML 04', 'Kiem_tra_ma_bs_doc_kq', '1', N'Kiểm tra mã bác sĩ đọc kết quả trong danh mục nhân viên (1 là có)', '02', '2024/07/01 00:00', '0', 'PhamMem', '', '0');
