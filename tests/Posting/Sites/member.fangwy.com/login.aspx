<html><body>
<form method="post" action="login_do.aspx">
<input type="text" name="account" value="" />
<input type="password" name="password" value="" />
<input type="text" name="vcode" value="" />
<input type="submit" name="btnLogin" value="登录" />
</form>
</body></html>
