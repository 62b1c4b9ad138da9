-- Schema, stored procedures and seed data of the kelurahan letter program (MariaDB).
-- Loaded by scripts/setup.sh; running it again gives a fresh database.
DROP DATABASE IF EXISTS khebat;
CREATE DATABASE khebat CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'khebat'@'localhost' IDENTIFIED BY 'khebat';
CREATE USER IF NOT EXISTS 'khebat'@'%' IDENTIFIED BY 'khebat';
GRANT ALL PRIVILEGES ON khebat.* TO 'khebat'@'localhost';
GRANT ALL PRIVILEGES ON khebat.* TO 'khebat'@'%';
USE khebat;

CREATE TABLE kecamatan (
  kecamatan_id INT AUTO_INCREMENT PRIMARY KEY,
  nama_kecamatan VARCHAR(100) NOT NULL
);

CREATE TABLE kelurahan (
  kelurahan_id INT AUTO_INCREMENT PRIMARY KEY,
  kecamatan_id INT NOT NULL,
  nama_kelurahan VARCHAR(100) NOT NULL
);

-- Everyone who signs in: staff and residents (applicants). foto is the photo's file name on the API server.
CREATE TABLE users (
  user_id INT AUTO_INCREMENT PRIMARY KEY,
  username VARCHAR(50) UNIQUE,
  nik VARCHAR(16) NOT NULL UNIQUE,
  nama_lengkap VARCHAR(100) NOT NULL,
  email VARCHAR(100),
  no_telp VARCHAR(20),
  alamat VARCHAR(200),
  rt VARCHAR(3),
  rw VARCHAR(3),
  kelurahan_id INT,
  jabatan VARCHAR(100),
  foto VARCHAR(100)
);

-- Kelurahan staff.
CREATE TABLE pegawai (
  row_id INT AUTO_INCREMENT PRIMARY KEY,
  user_id INT NOT NULL,
  grup INT NOT NULL,
  kelurahan_id INT NOT NULL
);

-- RT/RW officials: pengguna_id is the resident's users.user_id, grup is 'RT' or 'RW'.
CREATE TABLE pengguna (
  row_id INT AUTO_INCREMENT PRIMARY KEY,
  pengguna_id INT NOT NULL,
  grup VARCHAR(2) NOT NULL,
  kelurahan_id INT NOT NULL
);

CREATE TABLE mslayanan (
  layanan_id INT AUTO_INCREMENT PRIMARY KEY,
  nama_layanan VARCHAR(100) NOT NULL,
  ket VARCHAR(255),
  flg CHAR(1) NOT NULL DEFAULT 'N'
);

-- flg 'D' marks a deleted template; file_template is its file name on the API server.
CREATE TABLE template_surat (
  template_id INT AUTO_INCREMENT PRIMARY KEY,
  kelurahan_id INT NOT NULL,
  nama_template VARCHAR(100) NOT NULL,
  qr_flg CHAR(1) NOT NULL DEFAULT '0',
  qr_page SMALLINT NOT NULL DEFAULT 0,
  qr_xaxis SMALLINT NOT NULL DEFAULT 0,
  qr_yaxis SMALLINT NOT NULL DEFAULT 0,
  qr_size SMALLINT NOT NULL DEFAULT 100,
  sign_visible CHAR(1) NOT NULL DEFAULT '0',
  sign_tag VARCHAR(100),
  sign_width SMALLINT NOT NULL DEFAULT 0,
  sign_height SMALLINT NOT NULL DEFAULT 0,
  share_flg CHAR(1) NOT NULL DEFAULT '0',
  ket VARCHAR(255),
  flg CHAR(1) NOT NULL DEFAULT 'N',
  file_template VARCHAR(255)
);

-- status: 'P' waiting, 'S' done (letter made), 'T' rejected.
CREATE TABLE pengajuan (
  pengajuan_id INT AUTO_INCREMENT PRIMARY KEY,
  user_id INT NOT NULL,
  layanan_id INT NOT NULL,
  kelurahan_id INT NOT NULL,
  ket VARCHAR(1000),
  status CHAR(1) NOT NULL DEFAULT 'P',
  pesan VARCHAR(3500),
  tgl_pengajuan DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- A request handed to a staff user; status: 'W' waiting, 'S' done, 'T' rejected.
CREATE TABLE disposisi (
  disposisi_id INT AUTO_INCREMENT PRIMARY KEY,
  pengajuan_id INT NOT NULL,
  user_id INT NOT NULL,
  status CHAR(1) NOT NULL DEFAULT 'W',
  pesan VARCHAR(3500),
  tgl_disposisi DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  tgl_proses DATETIME
);

CREATE TABLE pengajuan_files (
  file_id INT AUTO_INCREMENT PRIMARY KEY,
  pengajuan_id INT NOT NULL,
  label VARCHAR(100) NOT NULL,
  file_name VARCHAR(255) NOT NULL,
  ext VARCHAR(10) NOT NULL
);

CREATE TABLE identitas (
  identitas_id INT AUTO_INCREMENT PRIMARY KEY,
  user_id INT NOT NULL,
  label VARCHAR(100) NOT NULL,
  jenis VARCHAR(50),
  file_name VARCHAR(255) NOT NULL,
  ext VARCHAR(10) NOT NULL
);

CREATE TABLE chat_pengajuan (
  chat_id INT AUTO_INCREMENT PRIMARY KEY,
  pengajuan_id INT NOT NULL,
  user_id INT NOT NULL,
  pesan VARCHAR(3500) NOT NULL,
  tgl DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Letters made from requests; written by the API server.
CREATE TABLE surat_pengajuan (
  surat_id INT AUTO_INCREMENT PRIMARY KEY,
  pengajuan_id INT NOT NULL,
  disposisi_id INT NOT NULL,
  pengguna_id INT NOT NULL,
  template_id INT NOT NULL,
  tanggal_surat DATE NOT NULL,
  nomor_surat VARCHAR(100) NOT NULL,
  perihal VARCHAR(255) NOT NULL,
  qr_code VARCHAR(50) NOT NULL UNIQUE,
  ket VARCHAR(3500),
  file_surat VARCHAR(255) NOT NULL,
  flg CHAR(1) NOT NULL DEFAULT 'N',
  created_by INT,
  created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER $$

-- Combo lists, column 0 the value, column 1 the text.
-- 1: the kelurahan (units) of kecamatan p_data_id; 2: the staff of kelurahan p_data_id;
-- 5: the active templates of kelurahan p_data_id.
CREATE PROCEDURE sp_list_combobox(IN p_jenis_data INT, IN p_data_id INT)
BEGIN
  IF p_jenis_data = 1 THEN
    SELECT kelurahan_id, nama_kelurahan FROM kelurahan WHERE kecamatan_id = p_data_id ORDER BY nama_kelurahan;
  ELSEIF p_jenis_data = 2 THEN
    SELECT u.user_id, u.nama_lengkap FROM pegawai p JOIN users u ON u.user_id = p.user_id
    WHERE p.kelurahan_id = p_data_id ORDER BY u.nama_lengkap;
  ELSEIF p_jenis_data = 5 THEN
    SELECT template_id, nama_template FROM template_surat
    WHERE kelurahan_id = p_data_id AND flg <> 'D' ORDER BY nama_template;
  END IF;
END$$

CREATE PROCEDURE sp_list_pegawai(IN p_user_id INT)
BEGIN
  SELECT u.nama_lengkap AS 'Nama Lengkap', u.nik AS 'N.I.K', IFNULL(u.jabatan, '-') AS 'Jabatan',
         k.nama_kelurahan AS 'Kelurahan', p.user_id, p.grup, p.kelurahan_id, p.row_id
  FROM pegawai p JOIN users u ON u.user_id = p.user_id JOIN kelurahan k ON k.kelurahan_id = p.kelurahan_id
  WHERE p.kelurahan_id = (SELECT kelurahan_id FROM pegawai WHERE user_id = p_user_id LIMIT 1)
  ORDER BY u.nama_lengkap;
END$$

CREATE PROCEDURE sp_list_rtrw(IN p_kelurahan_id INT)
BEGIN
  SELECT u.nama_lengkap AS 'Nama Lengkap', u.nik AS 'N.I.K', IFNULL(u.email, '') AS 'Email',
         IFNULL(u.no_telp, '') AS 'No. Telp',
         CONCAT(p.grup, ' ', IF(p.grup = 'RT', IFNULL(u.rt, ''), IFNULL(u.rw, ''))) AS 'RT/RW',
         p.pengguna_id, p.row_id
  FROM pengguna p JOIN users u ON u.user_id = p.pengguna_id
  WHERE p.kelurahan_id = p_kelurahan_id
  ORDER BY p.grup DESC, u.nama_lengkap;
END$$

CREATE PROCEDURE sp_detail_pengguna(IN p_nik VARCHAR(16))
BEGIN
  SELECT u.nik, u.nama_lengkap, IFNULL(u.email, ''), IFNULL(u.no_telp, ''), IFNULL(u.rt, ''), IFNULL(u.rw, ''),
         IFNULL(k.nama_kelurahan, ''), IFNULL(c.nama_kecamatan, ''), u.user_id
  FROM users u LEFT JOIN kelurahan k ON k.kelurahan_id = u.kelurahan_id
  LEFT JOIN kecamatan c ON c.kecamatan_id = k.kecamatan_id
  WHERE u.nik = p_nik;
END$$

-- The residents of the kelurahan where the user works.
CREATE PROCEDURE sp_list_penduduk(IN p_user_id INT)
BEGIN
  SELECT u.nama_lengkap AS 'Nama Lengkap', u.nik AS 'N.I.K', IFNULL(u.alamat, '') AS 'Alamat',
         IFNULL(u.rt, '') AS 'RT', IFNULL(u.rw, '') AS 'RW', IFNULL(u.no_telp, '') AS 'No. Telp'
  FROM users u
  WHERE u.kelurahan_id = (SELECT kelurahan_id FROM pegawai WHERE user_id = p_user_id LIMIT 1)
    AND u.user_id NOT IN (SELECT user_id FROM pegawai)
  ORDER BY u.nama_lengkap;
END$$

CREATE PROCEDURE sp_list_template(IN p_user_id INT)
BEGIN
  SELECT nama_template AS 'Nama Template', IF(qr_flg = '1', 'Ya', 'Tidak') AS 'QR Code',
         IFNULL(sign_tag, '') AS 'Tag TTD', IFNULL(ket, '') AS 'Keterangan', IFNULL(file_template, '') AS 'File',
         template_id, kelurahan_id, flg
  FROM template_surat
  WHERE flg <> 'D' AND kelurahan_id = (SELECT kelurahan_id FROM pegawai WHERE user_id = p_user_id LIMIT 1)
  ORDER BY nama_template;
END$$

CREATE PROCEDURE p_save_template(IN p_new CHAR(1), IN p_template_id INT, IN p_nama VARCHAR(100), IN p_kelurahan_id INT,
  IN p_qr_flg CHAR(1), IN p_qr_page SMALLINT, IN p_qr_x SMALLINT, IN p_qr_y SMALLINT, IN p_qr_size SMALLINT,
  IN p_sign_flg CHAR(1), IN p_sign_tag VARCHAR(100), IN p_sign_width SMALLINT, IN p_sign_height SMALLINT,
  IN p_share_flg CHAR(1), IN p_ket VARCHAR(255))
BEGIN
  IF p_new = '1' THEN
    INSERT INTO template_surat (kelurahan_id, nama_template, qr_flg, qr_page, qr_xaxis, qr_yaxis, qr_size,
      sign_visible, sign_tag, sign_width, sign_height, share_flg, ket)
    VALUES (p_kelurahan_id, p_nama, p_qr_flg, p_qr_page, p_qr_x, p_qr_y, p_qr_size,
      p_sign_flg, p_sign_tag, p_sign_width, p_sign_height, p_share_flg, p_ket);
    SELECT LAST_INSERT_ID();
  ELSE
    UPDATE template_surat SET nama_template = p_nama, qr_flg = p_qr_flg, qr_page = p_qr_page, qr_xaxis = p_qr_x,
      qr_yaxis = p_qr_y, qr_size = p_qr_size, sign_visible = p_sign_flg, sign_tag = p_sign_tag,
      sign_width = p_sign_width, sign_height = p_sign_height, share_flg = p_share_flg, ket = p_ket
    WHERE template_id = p_template_id;
    SELECT template_id FROM template_surat WHERE template_id = p_template_id;
  END IF;
END$$

CREATE PROCEDURE sp_list_pengajuan_files(IN p_pengajuan_id INT)
BEGIN
  SELECT label, file_name, ext FROM pengajuan_files WHERE pengajuan_id = p_pengajuan_id ORDER BY file_id;
END$$

CREATE PROCEDURE sp_list_identitas(IN p_user_id INT)
BEGIN
  SELECT label, IFNULL(jenis, ''), file_name, ext FROM identitas WHERE user_id = p_user_id ORDER BY identitas_id;
END$$

-- The requests whose disposition waits for the user (the main window's home panel).
CREATE PROCEDURE sp_list_disposisi(IN p_user_id INT)
BEGIN
  SELECT d.tgl_disposisi AS 'Tanggal', u.nama_lengkap AS 'Nama Pemohon', u.nik AS 'N.I.K',
         l.nama_layanan AS 'Layanan', IFNULL(u.no_telp, '') AS 'No. Telp', IFNULL(u.alamat, '') AS 'Alamat',
         IFNULL(p.ket, '') AS 'Keterangan', d.disposisi_id, p.pengajuan_id, p.user_id
  FROM disposisi d JOIN pengajuan p ON p.pengajuan_id = d.pengajuan_id
  JOIN users u ON u.user_id = p.user_id JOIN mslayanan l ON l.layanan_id = p.layanan_id
  WHERE d.user_id = p_user_id AND d.status = 'W'
  ORDER BY d.tgl_disposisi, d.disposisi_id;
END$$

CREATE PROCEDURE sp_kelurahan_tolak(IN p_user_id INT, IN p_disposisi_id INT, IN p_pesan VARCHAR(3500))
BEGIN
  UPDATE disposisi SET status = 'T', pesan = p_pesan, tgl_proses = NOW()
  WHERE disposisi_id = p_disposisi_id AND user_id = p_user_id;
  UPDATE pengajuan SET status = 'T', pesan = p_pesan
  WHERE pengajuan_id = (SELECT pengajuan_id FROM disposisi WHERE disposisi_id = p_disposisi_id AND user_id = p_user_id);
END$$

CREATE PROCEDURE sp_list_surat_pengajuan(IN p_user_id INT)
BEGIN
  SELECT s.tanggal_surat AS 'Tanggal', s.nomor_surat AS 'Nomor Surat', s.perihal AS 'Perihal',
         u.nama_lengkap AS 'Pemohon', t.nama_template AS 'Template', s.qr_code AS 'Kode QR',
         s.surat_id, s.pengajuan_id, s.file_surat, s.pengguna_id, s.template_id, s.flg
  FROM surat_pengajuan s JOIN pengajuan p ON p.pengajuan_id = s.pengajuan_id
  JOIN users u ON u.user_id = s.pengguna_id JOIN template_surat t ON t.template_id = s.template_id
  WHERE p.kelurahan_id = (SELECT kelurahan_id FROM pegawai WHERE user_id = p_user_id LIMIT 1)
  ORDER BY s.surat_id DESC;
END$$

DELIMITER ;

-- Seed data
INSERT INTO kecamatan (kecamatan_id, nama_kecamatan) VALUES (1, 'Sukamaju');
INSERT INTO kelurahan (kelurahan_id, kecamatan_id, nama_kelurahan) VALUES (1, 1, 'Sukamaju Utara');

INSERT INTO users (user_id, username, nik, nama_lengkap, email, no_telp, alamat, rt, rw, kelurahan_id, jabatan, foto) VALUES
 (1, 'petugas', '3507010101800001', 'Budi Santoso', 'budi.santoso@sukamaju.example', '081234500001', 'Jl. Merdeka 1', '001', '001', 1, 'Kasi Pelayanan', NULL),
 (2, 'siti', '3507014203850002', 'Siti Aminah', 'siti.aminah@mail.example', '081234500002', 'Jl. Melati 4', '003', '002', 1, NULL, NULL),
 (3, 'agus', '3507011507780003', 'Agus Salim', 'agus.salim@mail.example', '081234500003', 'Jl. Kenanga 9', '001', '002', 1, NULL, NULL),
 (4, 'dewi', '3507016608920004', 'Dewi Lestari', 'dewi.lestari@mail.example', '081234500004', 'Jl. Mawar 12', '004', '003', 1, NULL, 'foto.png'),
 (5, 'rudi', '3507012011900005', 'Rudi Hartono', 'rudi.hartono@mail.example', '081234500005', 'Jl. Anggrek 7', '002', '001', 1, NULL, 'foto.png'),
 (6, 'maruf', '3507010505750006', 'Ma''ruf Hidayat', 'maruf.h@mail.example', '081234500006', 'Jl. Dahlia 2', '005', '003', 1, NULL, NULL);

INSERT INTO pegawai (user_id, grup, kelurahan_id) VALUES (1, 1, 1);
INSERT INTO pengguna (pengguna_id, grup, kelurahan_id) VALUES (2, 'RT', 1), (3, 'RW', 1), (6, 'RW', 1);

INSERT INTO mslayanan (nama_layanan, ket, flg) VALUES
 ('Lainnya', 'Layanan lain', 'N'),
 ('Surat Keterangan Domisili', 'Keterangan tempat tinggal', 'N'),
 ('Surat Pengantar SKCK', 'Pengantar ke kepolisian', 'N'),
 ('Surat Keterangan Usaha', NULL, 'N');

INSERT INTO template_surat (template_id, kelurahan_id, nama_template, qr_flg, qr_xaxis, qr_yaxis, qr_size,
  sign_visible, sign_tag, ket, file_template) VALUES
 (1, 1, 'Keterangan Domisili', '1', 380, 60, 100, '1', 'LURAH SUKAMAJU UTARA', 'Dengan QR', NULL),
 (2, 1, 'Pengantar Umum', '0', 0, 0, 100, '0', NULL, 'Tanpa QR', NULL);

INSERT INTO pengajuan (pengajuan_id, user_id, layanan_id, kelurahan_id, ket, tgl_pengajuan) VALUES
 (1, 4, 2, 1, 'Untuk keperluan pendaftaran sekolah anak.', '2026-12-01 09:15:00'),
 (2, 5, 3, 1, 'Untuk melamar pekerjaan.', '2026-12-02 10:30:00');
INSERT INTO disposisi (pengajuan_id, user_id, tgl_disposisi) VALUES
 (1, 1, '2026-12-01 11:00:00'), (2, 1, '2026-12-02 13:00:00');

INSERT INTO pengajuan_files (pengajuan_id, label, file_name, ext) VALUES
 (1, 'Surat Pengantar RT', 'pengantar_rt.pdf', 'pdf'),
 (1, 'Foto Rumah', 'rumah.png', 'png'),
 (2, 'Surat Pengantar RT', 'pengantar_rt.pdf', 'pdf');
INSERT INTO identitas (user_id, label, jenis, file_name, ext) VALUES
 (4, 'KTP', 'KTP', 'ktp.png', 'png'),
 (4, 'Kartu Keluarga', 'KK', 'kk.pdf', 'pdf'),
 (5, 'KTP', 'KTP', 'ktp.png', 'png');
INSERT INTO chat_pengajuan (pengajuan_id, user_id, pesan, tgl) VALUES
 (1, 4, 'Mohon diproses, terima kasih.', '2026-12-01 09:20:00'),
 (2, 5, 'Apakah perlu datang ke kantor?', '2026-12-02 10:35:00');
