<html><body>您已顺利登录</body></html>
