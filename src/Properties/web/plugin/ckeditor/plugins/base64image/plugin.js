// placeholder: no npm package ships ckeditor/plugins/base64image/plugin.js
