-- 档案管理系统 数据库结构与初始数据（SQL Server，在数据库 dangan 中执行）
-- 初始登录：admin / admin888（超级管理员），user1 / user888（档案员，受限角色）；pwd 存 32 位小写 MD5

-- 系统设置（只有一行）
CREATE TABLE [config] (danwei nvarchar(100), lingdao nvarchar(50), tel nvarchar(50), fax nvarchar(50), email nvarchar(100), address nvarchar(200), ipconfig nvarchar(500), skin nvarchar(50) default 'skin1', wuzishengou nvarchar(50), shebeishengou nvarchar(50), wupinbaofei nvarchar(50))
-- 角色：quanxian 0 为超级管理员，menu 为菜单ID列表
CREATE TABLE [juese] (id bigint identity(1,1) primary key, juese nvarchar(50), quanxian int default 1, menu nvarchar(1000))
-- 管理员
CREATE TABLE [manage] (id bigint identity(1,1) primary key, xm nvarchar(50), userxm nvarchar(50), pwd nvarchar(50), xb nvarchar(10), tel nvarchar(50), email nvarchar(100), qq nvarchar(50), bumen nvarchar(50), qianming nvarchar(200), jueseid bigint, locked nvarchar(10) default 'N', addtime datetime, lastlogintime datetime, lastloginip nvarchar(50), logintimes int default 0)
-- 菜单
CREATE TABLE [menu] (menuid bigint identity(1,1) primary key, menu nvarchar(50), url nvarchar(200), parentid bigint default 0, px int default 0, node nvarchar(50), menunode int default 0)
-- 角色的菜单权限：有记录即可查看
CREATE TABLE [control] (id bigint identity(1,1) primary key, jueseid bigint, menuid bigint, isadd int default 0, [edit] int default 0, del int default 0)
-- 档案大类、小类
CREATE TABLE [fenlei] (id bigint identity(1,1) primary key, bianhao nvarchar(50), fenlei nvarchar(100))
CREATE TABLE [smallfenlei] (id bigint identity(1,1) primary key, bianhao nvarchar(50), fenleiid bigint, smallfenlei nvarchar(100))
-- 档案柜、柜室
CREATE TABLE [anguiming] (id bigint identity(1,1) primary key, bianhao nvarchar(50), anguiming nvarchar(100))
CREATE TABLE [guishi] (id bigint identity(1,1) primary key, guishibianhao nvarchar(50))
-- 职工（档案交送人）
CREATE TABLE [zhigong] (id bigint identity(1,1) primary key, userxm nvarchar(50), xb nvarchar(10), sfcard nvarchar(50), tel nvarchar(50), email nvarchar(100), qq nvarchar(50), zhuzhi nvarchar(200), qianming nvarchar(200), addtime datetime)
-- 档案：leib 0 无交送人，1 有交送人；fuzeren 为 manage.id，jiaosongren 为 zhigong.id
CREATE TABLE [dangan] (id bigint identity(1,1) primary key, bh nvarchar(50), dangan nvarchar(200), leib int default 0, fenleiid bigint, smallfenleiid bigint, anguimingid bigint, guishiid bigint, fuzeren bigint, jiaosongren bigint, beizhu nvarchar(1000), cuntangshijian datetime, zongshu int default 0)
-- 登录日志、操作日志
CREATE TABLE [inoutdiary] (id bigint identity(1,1) primary key, userid bigint, shijian datetime, ip nvarchar(50), doing int default 0)
CREATE TABLE [sysdiary] (id bigint identity(1,1) primary key, duixiang nvarchar(50), adminid bigint, shijian datetime, ip nvarchar(50), caozuo nvarchar(200))
-- 流程、物品、学生
CREATE TABLE [liucheng] (id bigint identity(1,1) primary key, liucheng nvarchar(50), qishi int default 0, fenxiang nvarchar(500))
CREATE TABLE [wupin] (id bigint identity(1,1) primary key, wupin nvarchar(100), guige nvarchar(100), danwei nvarchar(20), tiaoma nvarchar(50))
CREATE TABLE [student] (id bigint identity(1,1) primary key, card nvarchar(50))
GO

-- 档案视图：档案及其大类、小类、档案柜、柜室、负责人、交送人的名称
CREATE VIEW vdangan AS SELECT d.id, d.bh, d.dangan, d.leib, d.fenleiid, f.fenlei, d.smallfenleiid, s.smallfenlei, a.anguiming, d.guishiid AS guishihaoid, g.guishibianhao, d.fuzeren, m.userxm, d.jiaosongren, z.userxm AS zhigong, d.cuntangshijian, d.beizhu FROM dangan d LEFT JOIN fenlei f ON f.id = d.fenleiid LEFT JOIN smallfenlei s ON s.id = d.smallfenleiid LEFT JOIN anguiming a ON a.id = d.anguimingid LEFT JOIN guishi g ON g.id = d.guishiid LEFT JOIN manage m ON m.id = d.fuzeren LEFT JOIN zhigong z ON z.id = d.jiaosongren
GO

-- 小类视图：小类及其大类名称
CREATE VIEW vsmallfenlei AS SELECT s.id, s.bianhao, s.fenleiid, f.fenlei, s.smallfenlei FROM smallfenlei s LEFT JOIN fenlei f ON f.id = s.fenleiid
GO

INSERT INTO config (danwei, lingdao, tel, fax, email, address, ipconfig, skin, wuzishengou, shebeishengou, wupinbaofei) VALUES ('档案管理中心', '张主任', '010-12345678', '010-12345679', 'dangan@example.com', '北京市东城区档案路1号', '*.*.*.*', 'skin1', '物资申购', '设备申购', '物品报废')

-- 角色：1 超级管理员，2 档案员
INSERT INTO juese (juese, quanxian, menu) VALUES ('超级管理员', 0, '1,2,3,4,5,6,7,8,9,10,11,12,13,14,15')
INSERT INTO juese (juese, quanxian, menu) VALUES ('档案员', 1, '1,2,3,5,6,9,14,15')
INSERT INTO juese (juese, quanxian, menu) VALUES ('借阅员', 1, '3,15')
INSERT INTO juese (juese, quanxian, menu) VALUES ('查询员', 1, '3,15')

INSERT INTO manage (xm, userxm, pwd, xb, tel, email, qq, bumen, jueseid, locked, addtime, logintimes) VALUES ('admin', '系统管理员', '7fef6171469e80d32c0559f88b377245', '男', '010-12345678', 'admin@example.com', '', '档案室', 1, 'N', '2024-01-01 08:00:00', 0)
INSERT INTO manage (xm, userxm, pwd, xb, tel, email, qq, bumen, jueseid, locked, addtime, logintimes) VALUES ('user1', '档案员', 'eb99717fa07728f35499635b9eea188b', '女', '010-12345670', 'user1@example.com', '', '档案室', 2, 'N', '2024-01-01 08:00:00', 0)

-- 菜单：1-3 为分组（parentid 0），4-15 为页面，url 与各页面 userclass.menuid("...") 一致
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('系统管理', NULL, 0, 1, '子节点', 1)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('基础数据', NULL, 0, 2, '子节点', 1)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('档案管理', NULL, 0, 3, '子节点', 1)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('系统设置', 'system/config.aspx', 1, 11, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('修改密码', 'system/changepwd.aspx', 1, 12, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('管理员管理', 'system/manage.aspx', 1, 13, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('角色管理', 'system/juese.aspx', 1, 14, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('菜单管理', 'system/MenuGL.aspx', 1, 15, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('档案大类', 'system/fenlei.aspx', 2, 21, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('档案小类', 'system/smallfenlei.aspx', 2, 22, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('档案柜', 'system/angui.aspx', 2, 23, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('柜室', 'system/guishi.aspx', 2, 24, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('职工管理', 'system/zhigong.aspx', 2, 25, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('档案信息', 'system/dangan.aspx', 3, 31, '父节点', 0)
INSERT INTO menu (menu, url, parentid, px, node, menunode) VALUES ('档案查询', 'tbb.aspx', 3, 32, '父节点', 0)

-- 档案员（角色 2）的权限：修改密码、管理员（可添加、修改，不可删除）、档案大类（只看）、档案信息、档案查询
INSERT INTO control (jueseid, menuid, isadd, [edit], del) VALUES (2, 5, 0, 0, 0)
INSERT INTO control (jueseid, menuid, isadd, [edit], del) VALUES (2, 6, 1, 1, 0)
INSERT INTO control (jueseid, menuid, isadd, [edit], del) VALUES (2, 9, 0, 0, 0)
INSERT INTO control (jueseid, menuid, isadd, [edit], del) VALUES (2, 14, 1, 1, 1)
INSERT INTO control (jueseid, menuid, isadd, [edit], del) VALUES (2, 15, 0, 0, 0)
GO
