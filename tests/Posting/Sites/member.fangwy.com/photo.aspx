<html><body><script>new Helper("5501","esf");</script></body></html>
