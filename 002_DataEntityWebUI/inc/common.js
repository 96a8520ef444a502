// 页面公用的 JavaScript 函数库
