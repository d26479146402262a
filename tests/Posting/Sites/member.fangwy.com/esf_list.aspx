<html><body>
<form name="search" action="esf_list.aspx"><input name="xl_xq" /></form>
<form name="list" action="esf_list.aspx"><table><tr><td><a href="/esf/5501.html">阳光花园 三房</a></td></tr></table></form>
</body></html>
