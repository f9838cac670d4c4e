// placeholder: jquery_canvas.js is the product's own file, not part of this repository
