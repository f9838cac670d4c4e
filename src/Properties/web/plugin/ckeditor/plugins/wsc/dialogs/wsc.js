// placeholder: no npm package ships ckeditor/plugins/wsc/dialogs/wsc.js
