// placeholder: no npm package ships ckeditor/plugins/base64image/lang/en.js
