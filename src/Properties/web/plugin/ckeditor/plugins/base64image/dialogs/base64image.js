// placeholder: no npm package ships ckeditor/plugins/base64image/dialogs/base64image.js
